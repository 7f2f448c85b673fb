/*
 * Searches sites by an identifier typed by the user. It picks which login to send and which
 * country code to send, then calls the site web service with the decrypted password and returns
 * its list of sites.
 */
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.Helpers;
using static Demat.Business.WebService.WebServices;
using Valderel.Core.Async;
using Valderel.Core.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.ViewModel.Utils
{
    public static class SiteUtils
    {
        public static async Task<IList<ISite>> RechercherSiteAsync(string critere, ISiteChargement siteChargement = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            string idmPratic = "";
            string password = "";
            string codeOrganisme = "";

            // Trimming and upper-casing here lets GetCodePaysByIDM match its upper-case table; a
            // null critere throws.
            string IDM = critere.Trim().ToUpper();

            // Only the Ixnezo profile with a given loading context uses that context's login;
            // every other case falls back to the stored user login.
            if (SettingsService.ProfilUtilisateur == Business.BusinessService.Interface.ProfilUtilisateur.Ixnezo
                && siteChargement != null)
            {
                idmPratic = siteChargement.IDM;
                password = siteChargement.Password;
            }
            else
            {
                idmPratic = SettingsService.Identifiant;
                password = SettingsService.Password;
            }

            // The length check keeps Substring from failing on one-character input. A "99"
            // identifier that is not exactly five characters, or has an unknown suffix, sends a
            // null code: "99IT" gives null while "99ITA" gives "IT".
            if (IDM.Length >= 2 && IDM.Substring(0, 2) == "99")
            {
                codeOrganisme = CodePaysUtils.GetCodePaysByIDM(IDM);
            }
            else
            {
                codeOrganisme = SettingsService.CodePays;
            }

            return await SiteWebService.FindByIDM(idmPratic, CryptographyUtils.Decrypt(password), IDM, codeOrganisme, asyncTaskCaller);
        }
    }
}
