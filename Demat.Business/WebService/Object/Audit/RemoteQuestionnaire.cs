/*
 * Defines the JSON shapes exchanged with the audit web service and their SQLite-net table mapping.
 * A questionnaire holds pages, a page holds questions, and a question holds RemoteReponse entries.
 * The page and question lists are marked [Ignore], so SQLite-net maps only the flat fields of each
 * level, while QuestionnaireId, PageId and QuestionId sit on the child rows without any JSON name.
 * RemoteAudit carries one audit with its user answers and server messages as nested lists, and its
 * keys use Pascal case, like those of the answer and message classes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace Demat.Business.WebService.Object.Audit
{
    /// <summary>
    /// Wrapper for the top-level JSON object; only its "questionnaires" array is kept, and
    /// RemoteQuestionnaires.Deserialize returns that list.
    /// </summary>
    class RemoteDroits
    {
        [JsonProperty("questionnaires")]
        public List<RemoteQuestionnaire> Questionnaires { get; set; }
    }

    public class RemoteQuestionnaire : IRemoteObjectBase
    {
        /// <summary>
        /// The server's "id" key fills IDBdPorc, not ID; ID has no JSON name and is a separate
        /// identifier.
        /// </summary>
        [JsonProperty("id")]
        public string IDBdPorc { get; set; }

        [JsonProperty("code_questionnaire")]
        public string CodeQuestionnaire { get; set; }

        [JsonProperty("type_questionnaire")]
        public string TypeQuestionnaire { get; set; }

        [JsonProperty("version_questionnaire")]
        public int VersionQuestionnaire { get; set; }

        [JsonProperty("titre_questionnaire")]
        public string Nom { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the offset written in the JSON date.
        /// </summary>
        [JsonProperty("date_questionnaire")]
        public DateTimeOffset DatePublication { get; set; }
        
        /// <summary>
        /// [Ignore] stops SQLite-net from mapping the page list as a column; it is filled from the
        /// "pages" JSON key.
        /// </summary>
        [Ignore]
        [JsonProperty("pages")]
        public List<RemotePage> ListePages { get; set; }

        /// <summary>
        /// Flags are ints, not bools, so the JSON gives a number and SQLite-net stores an integer
        /// column.
        /// </summary>
        [JsonProperty("commentaire")]
        public int HasCommentaire { get; set; }

        /// <summary>
        /// Both settings fields stay raw strings; nothing here parses them.
        /// </summary>
        [JsonProperty("parametres_questionnaire")]
        public string Parametres { get; set; }

        [JsonProperty("config_questionnaire")]
        public string ParametresTypeQuestionnaire { get; set; }

        public string ID { get; set; }
    }

    public class RemotePage : IRemoteObjectBase
    {
        public string ID { get; set; }

        [JsonProperty("id_page")]
        public string IDBdPorc { get; set; }

        [JsonProperty("code_page")]
        public string CodePage { get; set; }

        [JsonProperty("titre_page")]
        public string NomPage { get; set; }
        
        /// <summary>
        /// Pages carry an explicit order number; nothing here sorts by it.
        /// </summary>
        [JsonProperty("ordre_page")]
        public int Ordre { get; set; }

        [Ignore]
        [JsonProperty("questions")]
        public List<RemoteQuestion> ListeQuestions { get; set; }

        [JsonProperty("commentaire")]
        public int HasCommentaire { get; set; }

        [JsonProperty("plan_action")]
        public int HasPlanAction { get; set; }
        
        [JsonProperty("is_addon")]
        public int IsAddon { get; set; }

        /// <summary>
        /// Integer with no JSON name and no [Ignore], so SQLite-net stores it as a column next to
        /// the page fields.
        /// </summary>
        public int QuestionnaireId { get; set; }
    }

    public class RemoteQuestion : IRemoteObjectBase
    {
        public string ID { get; set; }

        [JsonProperty("id_question")]
        public string IDBdPorc { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore skips a JSON null and leaves the property at its default. On
        /// output it leaves a null code out instead of writing null.
        /// </summary>
        [JsonProperty("code_question", NullValueHandling=NullValueHandling.Ignore)]
        public string CodeQuestion { get; set; }

        [JsonProperty("libelle_question")]
        public string Libelle { get; set; }
        
        [JsonProperty("attribut", NullValueHandling = NullValueHandling.Ignore)]
        public string Attribut { get; set; }

        [JsonProperty("commentaire")]
        public int Commentaire { get; set; }

        [JsonProperty("obligatoire")]
        public int Obligatoire { get; set; }

        [JsonProperty("bulle_aide")]
        public string BulleAide { get; set; }

        [JsonProperty("aide_web")]
        public string AideWeb { get; set; }

        [JsonProperty("pa_default", NullValueHandling = NullValueHandling.Ignore)]
        public string PlanActionDefault { get; set; }

        [JsonProperty("bulle_aide_photo")]
        public string BulleAideImage { get; set; }
        
        [JsonProperty("webhook")]
        public string Webhook { get; set; }

        [JsonProperty("mask", NullValueHandling = NullValueHandling.Ignore)]
        public string Mask { get; set; }

        [JsonProperty("json_template")]
        public string JsonTemplate { get; set; }

        [JsonProperty("autre")]
        public string Autre { get; set; }

        [JsonProperty("format_question")]
        public string FormatReponse { get; set; }

        /// <summary>
        /// A null "reponses" is skipped, so a question without choices keeps a null list, not an
        /// empty one.
        /// </summary>
        [JsonProperty("reponses", NullValueHandling = NullValueHandling.Ignore)]
        public List<RemoteReponse> ListeReponses { get; set; }

        [JsonProperty("display", NullValueHandling = NullValueHandling.Ignore)]
        public string Display { get; set; }

        [JsonProperty("ordre_question")]
        public int Ordre { get; set; }

        /// <summary>
        /// Excluded from SQLite-net by [Ignore] and given no JSON key, so it is set only in memory
        /// unless the JSON has a key matching its name.
        /// </summary>
        [Ignore]
        public int Verrouillage { get; set; }

        public int PageId { get; set; }
    }

    public class RemoteReponse : IRemoteObjectBase
    {
        public string ID { get; set; }

        [JsonProperty("id_reponse")]
        public string IDBdPorc { get; set; }

        [JsonProperty("libelle_reponse")]
        public string Intitule { get; set; }

        [JsonProperty("valeur")]
        public string Valeur { get; set; }

        /// <summary>
        /// On this int, NullValueHandling.Ignore lets a JSON null through without a conversion
        /// error and leaves Poids at 0.
        /// </summary>
        [JsonProperty("poids", NullValueHandling = NullValueHandling.Ignore)]
        public int Poids { get; set; }

        [JsonProperty("attribut", NullValueHandling = NullValueHandling.Ignore)]
        public string Attribut { get; set; }

        [JsonProperty("is_selected", NullValueHandling = NullValueHandling.Ignore)]
        public string IsSelected { get; set; }

        [JsonProperty("ordre_reponse")]
        public int Ordre { get; set; }

        /// <summary>
        /// This key is "HasPlanAction" in Pascal case, unlike the snake_case keys of the other
        /// members.
        /// </summary>
        [JsonProperty("HasPlanAction")]
        public int HasPlanAction { get; set; }
        
        public int QuestionId { get; set; }
    }

    /// <summary>
    /// Every member ignores nulls, so a null or absent key leaves strings and lists null, ints at 0
    /// and DateCreation at DateTime.MinValue.
    /// </summary>
    class RemoteAudit : IRemoteObjectBase
    {
        public string ID { get; set; }
        [JsonProperty("id_audit", NullValueHandling = NullValueHandling.Ignore)]
        public string IDBdPorc {get;set;}

        [JsonProperty("Nom", NullValueHandling = NullValueHandling.Ignore)]
        public string Nom { get; set; }

        [JsonProperty("Etape", NullValueHandling = NullValueHandling.Ignore)]
        public string Etape { get; set; }

        [JsonProperty("DateCreation", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime DateCreation {get;set;}

        [JsonProperty("IdQuestionnaire", NullValueHandling = NullValueHandling.Ignore)]
        public int IdQuestionnaire{get;set;}

        [JsonProperty("NewQuestionnaire", NullValueHandling = NullValueHandling.Ignore)]
        public int NewQuestionnaire {get;set;}
        
        [JsonProperty("Parametres", NullValueHandling = NullValueHandling.Ignore)]
        public string Parametres {get;set;}

        [JsonProperty("Reponses", NullValueHandling = NullValueHandling.Ignore)]
        public List<RemoteUtilisateurReponse> Reponses {get;set;}
        
        [JsonProperty("Messages", NullValueHandling = NullValueHandling.Ignore)]
        public List<RemoteMessageServeur> Messages {get;set;}
    }

    /// <summary>
    /// One user answer, located by the JSON PageId, QuestionId and ReponseId integers, which fill
    /// the snake_case properties below.
    /// </summary>
    class RemoteUtilisateurReponse : IRemoteObjectBase
        {
        public string ID { get; set; }

        [JsonProperty("PageId")]
        public int page_id { get; set; }

        [JsonProperty("QuestionId")]
        public int question_id { get; set; }

        [JsonProperty("ReponseId")]
        public int reponse_id { get; set; }

        [JsonProperty("Valeur", NullValueHandling = NullValueHandling.Ignore)]
        public string Valeur { get; set; }

        [JsonProperty("Commentaire", NullValueHandling = NullValueHandling.Ignore)]
        public string Commentaire { get; set; }

        [JsonProperty("MessageServeur", NullValueHandling = NullValueHandling.Ignore)]
        public string MessageServeur { get; set; }

        /// <summary>
        /// The JSON key "LockInCv" fills BloqueEnContreVisite.
        /// </summary>
        [JsonProperty("LockInCv", NullValueHandling = NullValueHandling.Ignore)]
        public int BloqueEnContreVisite { get; set; }

        [JsonProperty("PlanAction", NullValueHandling = NullValueHandling.Ignore)]
        public string PlanAction { get; set; }

        /// <summary>
        /// DateMaj is a non-nullable DateTime, so a missing value stays DateTime.MinValue.
        /// </summary>
        [JsonProperty("DateMaj", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime DateMaj { get; set; }
    }

    /// <summary>
    /// Server message tied to a page and question by the same PageId and QuestionId keys as an
    /// answer.
    /// </summary>
    class RemoteMessageServeur : IRemoteObjectBase
    {
        public string ID { get; set; }

        [JsonProperty("PageId")]
        public int page_id { get; set; }

        [JsonProperty("QuestionId")]
        public int question_id { get; set; }

        [JsonProperty("Commentaire", NullValueHandling = NullValueHandling.Ignore)]
        public string Commentaire { get; set; }
        [JsonProperty("Message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("DateMaj", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime DateMaj { get; set; }

    }

    /// <summary>
    /// Same members and JSON keys as RemoteMessageServeur, so either type reads the same message
    /// JSON.
    /// </summary>
    class Remote : IRemoteObjectBase
    {
        public string ID { get; set; }

        [JsonProperty("PageId")]
        public int page_id { get; set; }

        [JsonProperty("QuestionId")]
        public int question_id { get; set; }

        [JsonProperty("Commentaire", NullValueHandling = NullValueHandling.Ignore)]
        public string Commentaire { get; set; }
        [JsonProperty("Message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("DateMaj", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime DateMaj { get; set; }

    }
}
