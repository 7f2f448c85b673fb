/*
 * Keeps user and session settings as separate values in DataService rather than in fields, so
 * every get reads the stored value and every set writes it at once. Each getter passes LoadValue a
 * lambda naming its own property, and the setter passes the same lambda to SaveValue, which pairs
 * a property's read and write on one key expression. Some properties give LoadValue a fallback
 * value, while the string properties give none.
 */
using System;
using Demat.Business.BusinessService.Implementation;

using Valderel.Core.Dao;
using Demat.Business.BusinessService.Interface;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;



namespace Demat.Business.BusinessService.Implementation
{
     internal class SettingsService:ISettingsService
    {

        public ProfilUtilisateur MainProfilUtilisateur { get { return DataService.Instance.LoadValue(() => MainProfilUtilisateur, ProfilUtilisateur.Default); } set { DataService.Instance.SaveValue<ProfilUtilisateur>(() => MainProfilUtilisateur, value); } }

         /// <summary>
         /// Stored apart from MainProfilUtilisateur because its lambda names a different property.
         /// ProfilUtilisateur.Default here resolves to the type's member, since C# allows a
         /// property to share its type's name.
         /// </summary>
         public ProfilUtilisateur ProfilUtilisateur { get { return DataService.Instance.LoadValue(() => ProfilUtilisateur, ProfilUtilisateur.Default); } set { DataService.Instance.SaveValue<ProfilUtilisateur>(() => ProfilUtilisateur, value); } }
        public string CodePays
        {
            get { return DataService.Instance.LoadValue(() => CodePays); }
            set { DataService.Instance.SaveValue(() => CodePays, value); }
        }
        /// <summary>
        /// The date of the last synchronisation. 
        /// Note: We use DateTime, not DateTimeOffset as SQLite.NET does not support it
        /// </summary>
        public DateTime DateHeureDerniereSynchronisation
        {
            // Until a value has been saved, this returns default(DateTime), which is
            // DateTime.MinValue.
            get { return DataService.Instance.LoadValue(() => DateHeureDerniereSynchronisation, default(DateTime)); }
            set { DataService.Instance.SaveValue<DateTime>(() => DateHeureDerniereSynchronisation, value); }
        }

        public string Identifiant { get { return DataService.Instance.LoadValue(() => Identifiant); } set { DataService.Instance.SaveValue(() => Identifiant, value); } }
        
        public string Nom { get { return DataService.Instance.LoadValue(() => Nom); } set { DataService.Instance.SaveValue(() => Nom, value); } }

        public string Informations { get { return DataService.Instance.LoadValue(() => Informations); } set { DataService.Instance.SaveValue(() => Informations, value); } }

        public string Password { get { return DataService.Instance.LoadValue(() => Password); } set { DataService.Instance.SaveValue(() => Password, value); } }

        public string Transporteur { get { return DataService.Instance.LoadValue(() => Transporteur); } set { DataService.Instance.SaveValue(() => Transporteur, value); } }

		public string NumeroAgrement { get { return DataService.Instance.LoadValue(() => NumeroAgrement); } set { DataService.Instance.SaveValue(() => NumeroAgrement, value); } }

        public string TypeUtilisateur { get { return DataService.Instance.LoadValue(() => TypeUtilisateur); } set { DataService.Instance.SaveValue(() => TypeUtilisateur, value); } }

        /// <summary>
        /// Falls back to Module.Default when no module has been saved.
        /// </summary>
        public Module ModuleCourant { get { return DataService.Instance.LoadValue(() => ModuleCourant, Module.Default); } set { DataService.Instance.SaveValue<Module>(() => ModuleCourant, value); } }
    }
}
