using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Site de chargement de l'éleveur (table SiteChargement). Le mot de passe est conservé chiffré.
    /// </summary>
    class SiteChargement : Site, ISiteChargement
    {
        private string _password;

        public string Password
        {
            get { return _password; }
            set { Set(ref _password, value); }
        }
    }
}
