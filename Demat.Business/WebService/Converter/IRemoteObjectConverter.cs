/*
 * Turns server records into local business objects. RemoteAuditConverter builds one new audit from
 * a remote audit. It finds the local questionnaire whose IDBdPorc text equals the remote
 * questionnaire id, then copies each remote answer and server message into freshly created child
 * objects. It returns null when the audit service yields no object, the remote audit is null, or
 * no questionnaire matches. RemoteStationLavageConverter clears the caller's list and refills it
 * with one result parameter per remote station, with display text built from postal code, town and
 * address lines.
 */
using System;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Object.Audit;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.WebService.Service.Implementation;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Converts server objects of type RT into local objects of type T.
    /// </summary>
    public interface IRemoteObjectConverter<RT, T>
    {
        /// <summary>
        /// Updates the given local list in place from the remote list instead of returning a new
        /// list.
        /// </summary>
        void UpdateLocalObjects(IList<T> localObjects, IList<RT> remoteObjects);
    }

	internal class RemoteAuditConverter
	{
		/// <summary>
		/// Reads every local questionnaire on each call, so the cost grows with the size of the
		/// local questionnaire list.
		/// </summary>
		public async Task<IAudit> UpdateLocalObjectsAsync(RemoteAudit remoteObject)
		{
			var localObject = BusinessServices.AuditService.CreateObject();
			if (localObject != null && remoteObject != null)
			{
				// The match compares text, so a remote IdQuestionnaire of 12 matches IDBdPorc "12"
				// but not "012". The first match wins.
				var questionnaire = (await BusinessServices.QuestionnaireService.GetAll()).Where(q => q.IDBdPorc == remoteObject.IdQuestionnaire.ToString()).FirstOrDefault();
				if (questionnaire != null)
				{
					// A null or empty server id is stored as an empty string, so IDBdPorc on the
					// new audit is never null.
					if (!string.IsNullOrEmpty(remoteObject.IDBdPorc))
					{
						localObject.IDBdPorc = remoteObject.IDBdPorc;
					}
					else
					{
						localObject.IDBdPorc = "";
					}
					localObject.Nom = remoteObject.Nom;
					// The server's creation date becomes the retrieval date, while DateCreation
					// below records the local time of this conversion.
					localObject.DateRecuperation = remoteObject.DateCreation;
					// The audit keeps the local questionnaire ID. The child records below instead
					// use the server id parsed from IDBdPorc.
					localObject.IdQuestionnaire = questionnaire.ID;
					// A converted audit always starts in progress, whatever state the server held.
					localObject.Etat = EtatAudit.EnCours;
					localObject.EnCours = 1;
					localObject.UtilisateurReponses = new List<IUtilisateurReponse>();
					localObject.MessageServeurs = new List<IMessageServeur>();
					localObject.DateCreation = System.DateTime.Now;
					localObject.Parametres = remoteObject.Parametres;

					// An empty Etape from the server leaves whatever value CreateObject gave the
					// new audit.
					if (!string.IsNullOrEmpty(remoteObject.Etape))
					{
						localObject.Etape = remoteObject.Etape;
					}
					if (remoteObject.Reponses != null)
					{
						foreach (RemoteUtilisateurReponse remoteReponse in remoteObject.Reponses)
						{
							IUtilisateurReponse reponse = BusinessServices.UtilisateurReponseService.CreateObject();
							reponse.PageId = remoteReponse.page_id;
							reponse.QuestionId = remoteReponse.question_id;
							reponse.ReponseId = remoteReponse.reponse_id;
							reponse.PlanAction = remoteReponse.PlanAction;
							// int.Parse throws FormatException when IDBdPorc is not integer text,
							// which ends the whole conversion with that exception.
							reponse.QuestionnaireId = int.Parse(questionnaire.IDBdPorc);
							reponse.Valeur = remoteReponse.Valeur;
							reponse.BloqueEnContreVisite = remoteReponse.BloqueEnContreVisite;
							reponse.Commentaire = remoteReponse.Commentaire;
							reponse.DateMaj = remoteReponse.DateMaj;
							localObject.UtilisateurReponses.Add(reponse);
						}
					}
					if (remoteObject.Messages != null)
					{
						foreach (RemoteMessageServeur remoteMessage in remoteObject.Messages)
						{
							IMessageServeur message = BusinessServices.MessageServeurService.CreateObject();
							message.PageId = remoteMessage.page_id;
							message.QuestionId = remoteMessage.question_id;
							message.QuestionnaireId = int.Parse(questionnaire.IDBdPorc);
							message.Commentaire = remoteMessage.Commentaire;
							message.DateMaj = remoteMessage.DateMaj;
							message.Message = remoteMessage.Message;
							localObject.MessageServeurs.Add(message);
						}
					}
					return localObject;
				}
			}
			return null;
		}
	}

	internal class RemoteStationLavageConverter : IRemoteObjectConverter<RemoteStationLavage, IResultParameter>
	{
		public void UpdateLocalObjects(IList<IResultParameter> localObjects, IList<RemoteStationLavage> remoteObjects)
		{
			// Clearing first means the list ends with exactly one entry per remote station, in
			// server order. The caller's list object is reused, not replaced.
			localObjects.Clear();
			foreach (RemoteStationLavage remoteObject in remoteObjects)
			{
				IResultParameter localObject = BusinessServices.ResultParameterService.CreateResultParameter();
				localObject.ParamPrinc = remoteObject.IDM;
				// For example, "75001" and "Paris" give "75001 Paris". A null part concatenates as
				// empty text and leaves only the space.
				localObject.Description1 = remoteObject.CodePostal + " " + remoteObject.Commune;
				localObject.Nom = remoteObject.Nom;

				var sb = new System.Text.StringBuilder();
				if (!string.IsNullOrWhiteSpace(remoteObject.Adresse1))
				{
					sb.Append(remoteObject.Adresse1);
				}
				// The line break is added whenever Adresse2 has text. With a blank Adresse1 the
				// description therefore begins with a line break.
				if (!string.IsNullOrWhiteSpace(remoteObject.Adresse2))
				{
					sb.Append(System.Environment.NewLine).Append(remoteObject.Adresse2);
				}
				localObject.Description = sb.ToString();
				localObjects.Add(localObject);
			}
		}
	}
}
