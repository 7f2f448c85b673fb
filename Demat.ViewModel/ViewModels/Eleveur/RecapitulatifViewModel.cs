/*
 * Shows the last, read-only summary step of a bon d'enlèvement and lets the user validate it,
 * delete it, or jump back to edit one section. When the view opens, OnViewOpened starts the lot,
 * ICA-answer and quality-scheme queries together, then builds an ordered list of rows and
 * publishes it in a single assignment. Every editable row's command saves the slip through
 * EnregistrerAsync before it navigates, and AvantEnregistrementBonEnlevement copies the
 * delegated-notification flag into the slip for that save. Deletion first calls the web service
 * for sent or validated slips, then deletes locally, or keeps the slip locally for later
 * background processing, depending on the outcome.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService;
using static Demat.Business.WebService.WebServices;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Async;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class RecapitulatifViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        #region Indexs Accès aux VM

        /// <summary>
        /// Fixed step index when the slip is a transfer, whatever the user profile.
        /// </summary>
        public int NumeroEtapeBETransfert { get; } = 11;

        /// <summary>
        /// For a slaughterhouse slip the summary is step 11 for a driver profile and step 12
        /// otherwise, so a driver's flow has one step fewer before this screen.
        /// </summary>
        public int NumeroEtapeBEAbattoir
        {
            get { return (ProfilChauffeur) ? 11 : 12; }
        }

        #endregion

        #region Propriétés

        #region Bon d'enlèvement

        private bool _notificationEstDeleguee;
        /// <summary>
        /// Bound to the screen; a change made here goes into the slip only when
        /// AvantEnregistrementBonEnlevement runs during a save.
        /// </summary>
        public bool NotificationEstDeleguee
        {
            get { return _notificationEstDeleguee; }
            set
            {
                // Set returns true only when the value actually changes, so _modifie is raised
                // only by a real edit; OnViewOpened clears it again after loading the initial
                // value.
                if (Set(() => NotificationEstDeleguee, ref _notificationEstDeleguee, value))
                    _modifie = true;
            }
        }

        #endregion

        #region Autres

        /// <summary>
        /// Chooses which branch of rows OnViewOpened builds (owner, slaughterhouse, group and user
        /// rows versus the unloading site row), and is passed on to the ICA grouping.
        /// </summary>
        private bool _estBEAbattoir;
        public bool EstBEAbattoir
        {
            get { return _estBEAbattoir; }
            set { Set(() => EstBEAbattoir, ref _estBEAbattoir, value); }
        }

        /// <summary>
        /// Replaced as a whole list, never edited in place, so the view gets a single change
        /// notification per load.
        /// </summary>
        private IList<ElementRecapitulatif> _elementsRecapitulatifs;
        public IList<ElementRecapitulatif> ElementsRecapitulatifs
        {
            get { return _elementsRecapitulatifs; }
            set { Set(() => ElementsRecapitulatifs, ref _elementsRecapitulatifs, value); }
        }

        #endregion

        #endregion

        #region Constructeur

        public RecapitulatifViewModel()
        {
            #region Initialisation des commandes et de la page

            // A driver with an empty loading-site password is sent to the loading detail of the
            // tour that contains this slip; when the password is not empty the command does
            // nothing. Any other profile goes to the send confirmation page.
            ValiderBECommand = new RelayCommand(async () =>
            {
                if (ProfilChauffeur)
                {
                    if (string.IsNullOrEmpty(SiteChargement.Password))
                    {
                        // The loading step must be resolved first because its IDTournee is needed
                        // to load the tour with its children.
                        IEtape etape = await BusinessServices.EtapeService.FindEtapeChargementByBonEnlevementAsync(BonEnlevement.ID);
                        ITournee tournee = await BusinessServices.TourneeService.GetByIDWithChildrenAsync(etape.IDTournee);

                        // Appel de la page navigation tournée
                        NavigationService.Navigate(typeof(IDetailChargementView), false, tournee, etape);
                    }
                }
                else
                {
                    NavigationService.Navigate(typeof(IConfirmationEnvoiView), false, SiteChargement, BonEnlevement);
                }
            }, false);

            // Wraps SupprimerBEAsync, which asks for confirmation and handles both the remote and
            // the local deletion.
            SupprimerBECommand = new RelayCommand(async () =>
            {
                await SupprimerBEAsync();
            }, false);

            #endregion
        }

        #endregion

        #region Commandes

        #region Valider

        public ICommand ValiderBECommand { get; private set; }

        #endregion

        #region Supprimer

        public ICommand SupprimerBECommand { get; private set; }

        /// <summary>
        /// Answering No leaves everything unchanged. On Yes, suppressionDistant and allerPageHome
        /// start as true and are only lowered by the outcomes below. The finally block then reads
        /// them to decide whether to keep the slip locally and whether to go home.
        /// </summary>
        private async Task SupprimerBEAsync()
        {
            // Confirmation de la suppression
            QuestionResult result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionBE,
                Resources.ConfirmationSuppression);

            if (result == QuestionResult.Yes)
            {
                bool suppressionDistant = true; // Par défaut le web service doit fonctionner
                bool allerPageHome = true; // Par défaut le web service doit fonctionner
                // Saved so that a web-service error of a type other than Autre can put the slip
                // back in the state it had before the deletion attempt.
                var etatPrecedent = BonEnlevement.Etat;
                try
                {
                    // Slips in any other state were never sent, so no remote call is made,
                    // suppressionDistant stays true and the slip is simply deleted locally. For
                    // example, a draft goes straight to DeleteAsync.
                    try
                    {
                        // Vérifier son état avant de faire l'appel au Webservice
                        if (BonEnlevement.Etat == EtatBonEnlevement.ValideAbattoir ||
                            BonEnlevement.Etat == EtatBonEnlevement.SaisieEleveurEtChauffeur ||
                            BonEnlevement.Etat == EtatBonEnlevement.Envoye)
                        {
                            // The state is set before the call so the web service receives the
                            // slip marked Supprimee. If the remote call returns false or fails with
                            // Gone, this state is saved locally in the finally block; another
                            // web-service error restores the previous state.
                            BonEnlevement.Etat = EtatBonEnlevement.EnAttenteSuppression; // l'objet envoyé au WS n'est pas modifié mais il est envoyé avec l'état Supprimer
                            // Supprimer le bon d'enlèvement cloud si non brouillon. Si brouillon supprimé que en local.
                            suppressionDistant = await BonEnlevementWebService.SupprimerAsync(BonEnlevement, SiteChargement.IDM, null, this);
                        }

                        // S'il y a une erreur sur le web service, on ne supprimera pas le bon en local
                        if (suppressionDistant)
                        {
                            // Supprimer le bon d'enlèvement en local
                            await BusinessServices.BonEnlevementService.DeleteAsync(new List<IBonEnlevement>() { BonEnlevement });
                        }
                    }
                    catch (WebServiceException ex)
                    {
                        // On an error reported by the server (e.g. the slip is gone) the slip is not deleted locally here. The finally block saves it
                        // as Supprimee and queues it instead.
                        if (ex.TypeErreur == TypeErreurWebService.Autre)
                        {
                            // With suppressionDistant false the local delete is skipped, and the
                            // finally block saves the slip in its EnAttenteSuppression state and
                            // starts the background service; allerPageHome stays true, so the user
                            // still goes home.
                            suppressionDistant = false;
                        }
                        else
                        {
                            // S'il le code de erreur est différent de 410 GONE il y a d'autres problèmes liés au webservice:
                            // Ex: erreur interne  (essaie du BE en local puis problème sur le webservice lui-même)
                            // Erreur 409 - Conflit écriture sur le ws. 
                            allerPageHome = false;
                            // In this branch suppressionDistant is still true, so the finally
                            // block neither saves nor shows the network message, and allerPageHome
                            // is false, so the user stays on the summary with the slip in its
                            // previous state.
                            BonEnlevement.Etat = etatPrecedent;
                        }

                        // L'utilisateur est informé de l'erreur
                        await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
                    }
                }
                finally
                {
                    // Reached when SupprimerAsync returned false or threw a WebServiceException of
                    // type Autre. The slip, still in EnAttenteSuppression, is saved, and the
                    // background service is started only if that save succeeds.
                    if (!suppressionDistant)
                    {
                        // L'utilisateur est informé de l'erreur
                        await MessageService.Instance.DisplayInfoMessageAsync(Resources.SuppressionAbsenceReseau,
                            Resources.Erreur);

                        // On met en état supprimée avec un bon d'enlèvement en local
                        if (await EnregistrerAsync())
                        {
                            // lancement du webservice en tâche de fond 
                            BusinessServices.BackgroundService.Start();
                        }
                    }

                    // On retourne à la page d'accueil indépendemment de l'état de la suppression sur le WS ou localement (en brouillon il est quand même supprimer en local)
                    if (allerPageHome)
                    {
                        // Runs even when an exception other than WebServiceException is passing
                        // through this finally block, because both flags are then still true.
                        NavigationService.Navigate(typeof(IHomeSiteView), false, SiteChargement);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Méthodes

        /// <summary>
        /// async void, so failures in the awaited loads are not reported to the caller. The three
        /// queries are started before the rows are built so they can run together, and each one is
        /// awaited only when its row is created.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // Mise à jour de l'état du BE si par le site fermeture (Que transfert ou que Abattoir Eleveur)
            if (!string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement) && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99", StringComparison.Ordinal))
            {
                // An unloading-site code starting with "99" makes the slip a transfer for the step
                // numbering, whatever its type field says.
                UpdateNumeroEtape(TypeBonEnlevement.Transfert, true);
            }

            #region Récupération des lots, des réponses ICA, des démarches qualité

            // Held as unawaited tasks here; awaited later in the Lots, ICA and quality-scheme
            // sections.
            Task<IList<ILot>> lotsTask = BusinessServices.LotService.FindWithTypePorcByBonEnlevementAsync(BonEnlevement.ID);
            Task<IList<IReponseQuestionICA>> reponsesQuestionsICATask = BusinessServices.ReponseQuestionICAService.FindReponseByIDBonEnlevementAsync(BonEnlevement.ID);
            Task<IList<IBonEnlevementDemarcheQualite>> demarchesQualiteTask = BusinessServices.BonEnlevementDemarcheQualiteService.FindByIdBonEnlevementAsync(BonEnlevement.ID);

            #endregion

            // Depuis le choix du site de chargement, il se peut que le Bon d'enlèvement soit devenu un transfert ou inversement
            EstBEAbattoir = BonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Abattoir;
            // Goes through the setter and may set _modifie; the flag is cleared again at the end
            // of this method.
            NotificationEstDeleguee = BonEnlevement.NotificationEstDeleguee;

            // Options
            IList<ElementRecapitulatif> elementsRecapitulatifs = new List<ElementRecapitulatif>();

            #region Lieu de chargement

            // First row, always present and marked not modifiable, so the loading site cannot be
            // changed from the summary.
            var lieuChargement = new ElementRecapitulatif
            {
                Image = "lieu_disabled.png",
                Texte = AfficherSite(SiteChargement.IDM, SiteChargement.Nom),
                Modifiable = false,
            };

            elementsRecapitulatifs.Add(lieuChargement);

            #endregion

            // Row order is fixed: loading site, then the type-specific rows, then lots, ICA,
            // quality schemes, transport for a local breeder only, and comments.
            if (EstBEAbattoir)
            {
                #region Propriétaire

                // The owner row appears only when an owner site is set; its edit command passes
                // true as the extra navigation argument.
                if (BonEnlevement.IDMSiteProprietaire != null)
                {
                    ElementRecapitulatif proprietaire = new ElementRecapitulatif
                    {
                        Image = "proprietaire.png",
                        Texte = AfficherSite(BonEnlevement.IDMSiteProprietaire, BonEnlevement.NomSiteProprietaire),
                        ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(ISiteProprietaireView), true), false)
                    };
                    elementsRecapitulatifs.Add(proprietaire);
                }

                #endregion

                #region Abattoir de destination

                // With no unloading-site ID the lookup is skipped and AfficherAbattoir receives
                // null, so the row shows the unknown-slaughterhouse text.
                IAbattoir abattoir = (BonEnlevement.IDSiteDechargement != null)
                    ? await BusinessServices.AbattoirService.GetByIDAsync(BonEnlevement.IDSiteDechargement.Value)
                    : null;

                var abattoirDestination = new ElementRecapitulatif
                {
                    Image = "destination.png",
                    Texte = AfficherAbattoir(abattoir),
                    ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(IAbattoirView)), false)
                };

                elementsRecapitulatifs.Add(abattoirDestination);

                #endregion

                #region Groupement

                // No group ID gives a null group, and the row then shows the independent-farm text
                // instead of a name.
                IGroupement groupement = (BonEnlevement.IDGroupement != null)
                    ? await BusinessServices.GroupementService.GetByIDAsync(BonEnlevement.IDGroupement.Value)
                    : null;

                ElementRecapitulatif elementgroupement = new ElementRecapitulatif
                {
                    Image = "groupement.png",
                    Texte = (groupement != null) ? groupement.Nom : Resources.ElevageIndependant,
                    ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(IGroupementView)), false)
                };
                elementsRecapitulatifs.Add(elementgroupement);

                #endregion

                #region Usager Abatteur

                // Like the owner row, this edit command passes true as the extra navigation
                // argument.
                ElementRecapitulatif elementUsagerAbatteur = new ElementRecapitulatif
                {
                    Image = "usager_abatteur.png",
                    Texte = (string.IsNullOrWhiteSpace(BonEnlevement.NomUsagerAbatteur))
                        ? Resources.AucunUsagerAbatteur
                        : BonEnlevement.NomUsagerAbatteur,
                    ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(IUsagerAbatteurView), true), false)
                };
                elementsRecapitulatifs.Add(elementUsagerAbatteur);

                #endregion
            }
            else
            {
                #region Site Dechargement

                // Transfer slips show the unloading site as "code - name", or the unknown-site
                // text when no code is set.
                ElementRecapitulatif elementSiteDechargement = new ElementRecapitulatif
                {
                    Image = "destination.png",
                    Texte = (string.IsNullOrWhiteSpace(BonEnlevement.IDBdPorcSiteDechargement))
                        ? Resources.SiteDechargementInconnu
                        : AfficherSite(BonEnlevement.IDBdPorcSiteDechargement, BonEnlevement.NomImmatriculationSiteDechargement),
                    ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(ISiteDechargementView)), false)
                };
                elementsRecapitulatifs.Add(elementSiteDechargement);

                #endregion
            }

            #region Lots

            // Awaiting lotsTask here may return at once if the query already finished while the
            // earlier rows were being built.
            ElementRecapitulatif elementLots = new ElementRecapitulatif
            {
                Image = "animaux.png",
                Texte = AfficherLots(await lotsTask)
            };

            elementLots.ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(INombreAnimauxView)), false);

            elementsRecapitulatifs.Add(elementLots);

            #endregion

            #region R.Q ICA

            // Two awaits in a row: first the stored answers, then AfficherICAAsync, which itself
            // loads the question set for the slip type.
            ElementRecapitulatif elementICA = new ElementRecapitulatif
            {
                Image = "ica.png",
                Texte = await AfficherICAAsync(await reponsesQuestionsICATask)
            };

            elementICA.ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(IICAView)), false);

            elementsRecapitulatifs.Add(elementICA);

            #endregion

            #region Démarches qualité

            // Every row from here on gets an edit command, either set after creation or in its
            // initializer.
            ElementRecapitulatif elementDQ = new ElementRecapitulatif
            {
                Image = "demarche_qualite.png",
                Texte = AfficherDemarchesQualite(await demarchesQualiteTask)
            };

            elementDQ.ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(IDemarcheQualiteView)), false);

            elementsRecapitulatifs.Add(elementDQ);

            #endregion

            #region Transport

            // Si on est en profil EleveurCooperative ou En transit on veut pas le transport (état TransportReserver déclenché à la fin)
            if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.EleveurLocal)
            {
                // AfficherTransport reads EleveurTransportLuiMeme, CodeChauffeur and Transporteur
                // straight from the slip.
                ElementRecapitulatif elementTransport = new ElementRecapitulatif
                {
                    Image = "camion.png",
                    Texte = AfficherTransport(),
                    ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(ITransportView)), false)
                };

                elementsRecapitulatifs.Add(elementTransport);
            }

            #endregion

            #region Commentaires

            // Blank or whitespace-only comments are shown with the no-comment text.
            ElementRecapitulatif elementCommentaires = new ElementRecapitulatif
            {
                Image = "message.png",
                Texte = (string.IsNullOrWhiteSpace(BonEnlevement.CommentaireLot)) ? Resources.AucunCommentaire : BonEnlevement.CommentaireLot,
                ModifierElementCommand = new RelayCommand(() => ModifierElement(typeof(ICommentaireLotView)), false)
            };

            elementsRecapitulatifs.Add(elementCommentaires);

            #endregion

            // Published only after every row has been built, so the view never shows a partly
            // filled list.
            ElementsRecapitulatifs = elementsRecapitulatifs;

            // on met réinitialise _modifie, il sera chargeable ou non suivant les cas a la fermeture de page
            _modifie = false;
        }

        /// <summary>
        /// Back navigation from the summary always opens the comment page, which is the step shown
        /// just before it.
        /// </summary>
        protected override void AllerPagePrecedente()
        {
            NavigationService.Navigate(typeof(ICommentaireLotView), false, SiteChargement, BonEnlevement);
        }

        /// <summary>
        /// Builds "code - name", or just the name when the code is null or empty. For example,
        /// ("12", "Ferme") gives "12 - Ferme" and (null, "Ferme") gives "Ferme".
        /// </summary>
        private string AfficherSite(string idm, string nom)
        {
            StringBuilder res = new StringBuilder();

            if (!string.IsNullOrEmpty(idm))
                res.Append(idm).Append(" - ");

            res.Append(nom);

            return res.ToString();
        }

        /// <summary>
        /// A null slaughterhouse gives the unknown text. Otherwise the name comes first, and a
        /// second line is added only when a postal code or town is present, with the town in upper
        /// case. For example, Nom "A", CodePostal "35000", Commune "Rennes" gives "A", a newline,
        /// then "35000 RENNES".
        /// </summary>
        private string AfficherAbattoir(IAbattoir abattoir = null)
        {
            StringBuilder res = new StringBuilder();

            if (abattoir != null)
            {
                res.Append(abattoir.Nom);

                if (!string.IsNullOrWhiteSpace(abattoir.CodePostal) || !string.IsNullOrWhiteSpace(abattoir.Commune))
                {
                    res.Append(Environment.NewLine);

                    if (!string.IsNullOrWhiteSpace(abattoir.CodePostal))
                        res.Append(abattoir.CodePostal).Append(" ");

                    if (!string.IsNullOrWhiteSpace(abattoir.Commune))
                        res.Append(abattoir.Commune.ToUpper());
                }
            }
            else
            {
                res.Append(Resources.AbattoirInconnu);
            }

            return res.ToString();
        }

        /// <summary>
        /// Three cases follow the nullable EleveurTransportLuiMeme: null gives the no-transport
        /// text, true gives the breeder-transports text, and false joins the driver code and
        /// carrier with " - ". When both of those are blank the result is an empty string.
        /// </summary>
        private string AfficherTransport()
        {
            StringBuilder res = new StringBuilder();

            if (BonEnlevement.EleveurTransportLuiMeme == null) // Indéfini si site de chargement de type chauffeur
            {
                res.Append(Resources.AucunTransport);
            }
            else if (BonEnlevement.EleveurTransportLuiMeme.Value) // Transport par l'éleveur lui-même
            {
                res.Append(Resources.TransporteurAnimaux);
            }
            else // Transport par un autre site
            {
                if (!string.IsNullOrWhiteSpace(BonEnlevement.CodeChauffeur))
                    res.Append(BonEnlevement.CodeChauffeur);

                if (!string.IsNullOrWhiteSpace(BonEnlevement.Transporteur))
                {
                    if (res.Length > 0)
                        res.Append(" - ");

                    res.Append(BonEnlevement.Transporteur);
                }
            }

            return res.ToString();
        }

        /// <summary>
        /// Groups lots of the same pig type that come one after another on one line. For example,
        /// lots (type X, 10), (type X, 5, tattoo "T") and (type Y, 3) give "X : 10 + 5 T", a
        /// newline, then "Y : 3". A type that comes back later starts a new line again, and an
        /// empty list gives an empty string.
        /// </summary>
        private string AfficherLots(IList<ILot> lots)
        {
            StringBuilder result = new StringBuilder();
            int typePorcID = 0;

            foreach (ILot lot in lots)
            {
                // A typePorcID of 0 means no lot has been written yet; it then holds the ID of the
                // type currently being listed.
                if (typePorcID == 0) // 1er lot
                {
                    result.Append(lot.TypePorc.Libelle).Append(" : ");
                    typePorcID = lot.TypePorc.ID;
                }
                else if (typePorcID != lot.TypePorc.ID)
                {
                    result.Append(Environment.NewLine).Append(lot.TypePorc.Libelle).Append(" : ");
                    typePorcID = lot.TypePorc.ID;
                }
                else
                {
                    result.Append(" + ");
                }

                result.Append(lot.NombreEleveur);

                if (lot.Tatouage != null)
                {
                    result.Append(" ").Append(lot.Tatouage);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// The questions are loaded for the slip's type and combined with the given answers into
        /// categories. Categories are listed alphabetically, one per line as "label : total", and
        /// only those with a total above zero appear. When none qualify, the no-ICA text is shown.
        /// </summary>
        private async Task<string> AfficherICAAsync(IList<IReponseQuestionICA> reponsesQuestionsICA)
        {
            var questionReponseICA = await BusinessServices.ParametrageService.GetQuestionsICAAsync(BonEnlevement.TypeBonEnlevement);
            IList<CategorieICA> categorieICA = CategorieICA.CreerQuestionsReponsesParCategorie(questionReponseICA, reponsesQuestionsICA, EstBEAbattoir);

            StringBuilder sb = new StringBuilder();

            foreach (var element in categorieICA.OrderBy(c => c.LibelleCategorie).ToList())
            {
                if (element.Total > 0)
                {
                    if (sb.Length > 0)
                        sb.Append(Environment.NewLine);
                        
                    sb.Append(element.LibelleCategorie).Append(" : ").Append(element.Total);
                }
            }

            if (sb.Length == 0)
                sb.Append(Resources.AucunAnimalAvecICA);

            return sb.ToString();
        }

        /// <summary>
        /// Each entry's label comes from its linked site scheme, or from its free "other" label
        /// when no site scheme is linked. The labels are sorted and joined with " / ", so for
        /// example "B" and "A" give "A / B". An empty list gives the no-scheme text.
        /// </summary>
        private string AfficherDemarchesQualite(IList<IBonEnlevementDemarcheQualite> demarchesQualite)
        {
            StringBuilder res = new StringBuilder();

            if (demarchesQualite.Count == 0) // aucune.
            {
                res.Append(Resources.AucuneDemarcheQualite);
            }
            else
            {
                // le service stock les lignes en base, il faut récuperer le libellé sur les listes ref de la page config.
                // pour les "autres" il y a juste le libellé et pas d'ID du site
                foreach (string libelle in demarchesQualite.Select(
                    d => d.SiteDemarcheQualite == null ? d.LibelleDemarcheQualiteAutre : d.SiteDemarcheQualite.Libelle)
                    .OrderBy(d => d)
                    .ToList())
                {
                    if (res.Length > 0)
                        res.Append(" / ");

                    res.Append(libelle);
                }
            }

            return res.ToString();
        }

        /// <summary>
        /// Navigates only when EnregistrerAsync reports success, so a failed save leaves the user
        /// on the summary. async void, so the command does not wait for it to finish.
        /// </summary>
        private async void ModifierElement(Type viewType, bool? isNextPage = null)
        {
            if (await EnregistrerAsync())
            {
                // A null isNextPage sends only the site and the slip; otherwise the flag is added
                // as an extra navigation argument.
                if (isNextPage == null)
                    NavigationService.Navigate(viewType, false, SiteChargement, BonEnlevement);
                else
                    NavigationService.Navigate(viewType, false, SiteChargement, BonEnlevement, isNextPage);
            }
        }
        /// <summary>
        /// Override of the base save hook: it copies the on-screen notification flag into the slip
        /// so the saved record carries the user's choice.
        /// </summary>
        protected override void AvantEnregistrementBonEnlevement()
        {
            BonEnlevement.NotificationEstDeleguee = NotificationEstDeleguee;
        }
        #endregion
    }
}
