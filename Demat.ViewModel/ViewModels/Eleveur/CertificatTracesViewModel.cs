/*
 * Handles the certificate step of a removal slip. The user types a certificate number, which is
 * checked against a dotted INTRA.EU pattern and, when valid, stored upper-cased on BonEnlevement
 * before moving on to the unloading information page. Opening the view clears the entry, may
 * restore a saved number, and validates it so that SaisieValide and MessageErreur match what is
 * shown. Both commands leave through AllerPageSuivanteAsync, which validates again and stays on
 * the page while a non-empty entry is invalid.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class GetPDFClass
    {
        public GetPDFClass()
        {
        }
    }


    public class CertificatTracesViewModel : DematEleveurViewModelBase, Interfaces.ISaisieEtapeBonEnlevementViewModel
    {
        /// <summary>
        /// Has no setter and is not assigned in the constructor, so it always reads 0.
        /// </summary>
        public int NumeroEtapeBEAbattoir
        {
            get;
        }

        private string _certificateValue;
        public string CertificateValue
        {
            get
            {

                return _certificateValue;
            }

            set
            {
                Set(ref _certificateValue, value);
            }
        }

        private string _messageErreur;
        public string MessageErreur
        {
            get
            {
                return _messageErreur;
            }

            set
            {
                Set(ref _messageErreur, value);
            }
        }

        public ICommand ValiderCertificatCommand { get; private set; }
        public ICommand NoCertsCommand { get; private set; }

        /// <summary>
        /// Starts at 2 and is only set to 2 again when the view opens.
        /// </summary>
        public int NumeroEtapeBETransfert { get; private set; } = 2;

        public CertificatTracesViewModel()
        {
            CertificateValue = null;

            // The lambda is marked async but awaits nothing, so it runs synchronously.
            ValiderCertificatCommand = new RelayCommand(async () =>
            {

                if(!string.IsNullOrEmpty(CertificateValue))
                {
                    // Stores the value only once it passes validation, so an invalid number
                    // is not kept on BonEnlevement when the page does not move on.
                    ControlerValiditeSaisie();
                    if (SaisieValide)
                        BonEnlevement.NumeroCertificat = CertificateValue.ToUpper();
                }

                // Called even for an empty or invalid entry; that method decides whether to
                // navigate.
                AllerPageSuivanteAsync();
            });

            NoCertsCommand = new RelayCommand(() =>
            {
                BonEnlevement.NumeroCertificat = null;
                AllerPageSuivanteAsync();
            });

            SaisieValide = false;
        }

        public override void OnViewOpened(Valderel.Core.Navigation.IView view)
        {
            base.OnViewOpened(view);

            CertificateValue = null;

            // Only unloading sites whose identifier starts with "99" restore a previously saved
            // number.
            if (!string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement) && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99", StringComparison.Ordinal))
            {
                NumeroEtapeBETransfert = 2;



                if (!string.IsNullOrEmpty(BonEnlevement.NumeroCertificat))
                {
                    CertificateValue = BonEnlevement.NumeroCertificat.ToUpper();
                }

            }

            SaisieValide = false;
            ControlerValiditeSaisie();
        }

        /// <summary>
        /// Example: "INTRA.EU.AB.1234.1234567" splits into five parts. Part 0 is INTRA, part 1 is
        /// EU, part 2 has two characters, part 3 has four and parses as an int, and part 4 has
        /// seven and parses as an int, so SaisieValide becomes true and the message is cleared.
        /// Parts after the fifth are ignored. The comparison is case-sensitive, so "intra" fails
        /// even though stored values are upper-cased.
        /// </summary>
        public void ControlerValiditeSaisie()
        {
            try
            {
                bool validateResult = false;

                if (string.IsNullOrEmpty(CertificateValue))
                {
                    validateResult = false;
                }
                else
                {
                    string[] certificateInfo = CertificateValue.Split('.');

                    // With fewer than five parts the check fails, but MessageErreur keeps its
                    // previous text.
                    if (certificateInfo != null && certificateInfo.Length >= 5)
                    {
                        int n;
                        bool isNumeric_1;
                        bool isNumeric_2;


                        isNumeric_1 = int.TryParse(certificateInfo[3], out n);
                        isNumeric_2 = int.TryParse(certificateInfo[4], out n);
                        
                        if (certificateInfo[0] == "INTRA" && certificateInfo[1].Length == 2 && certificateInfo[1] == "EU" && certificateInfo[2].Length == 2 && isNumeric_1 && certificateInfo[3].Length == 4 && certificateInfo[4].Length == 7 && isNumeric_2)
                        {
                            validateResult = true;

                            MessageErreur = "";
                        }
                        else
                        {
                            MessageErreur = "La saisie n'est pas valide.";
                        }
                    }

                   
                }

                SaisieValide = validateResult;
            }
            catch (Exception ex)
            {
            }
        }
        
        protected override void AllerPagePrecedente()
        {
            // Hands the same site and slip back so the previous step keeps its data.
            NavigationService.Navigate(typeof(ISiteDechargementView), false, SiteChargement, BonEnlevement );
        }

        /// <summary>
        /// A non-empty invalid entry sets bEdit, which keeps the user on this page. An empty entry
        /// navigates without touching NumeroCertificat.
        /// </summary>
        protected override void AllerPageSuivanteAsync()
        {
            bool bEdit = false;

            if (!string.IsNullOrEmpty(CertificateValue))
            {
                ControlerValiditeSaisie();

                if(SaisieValide)
                { 
                    BonEnlevement.NumeroCertificat = CertificateValue.ToUpper();
                }
                else
                {
                    bEdit = true;
                }
            }

            if (!bEdit)
            {
                NavigationService.Navigate(typeof(IInformationsDechargementView), false, SiteChargement, BonEnlevement);
            }
        }
    }
}
