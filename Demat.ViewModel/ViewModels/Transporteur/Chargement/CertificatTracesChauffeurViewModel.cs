/*
 * Collects the traceability certificate number for a loading or unloading step, checks its dotted
 * format, and stores it upper-cased on Etape before moving on. OnViewOpened resets the entry,
 * prefills it from the step's stored number, and runs the same check that the validate command
 * runs, so SaisieValide matches the current text. The validate command clears the stored number,
 * checks the entry, and only then writes it and navigates. The skip command navigates without
 * checking. Loading steps continue to the transport operator page and unloading steps to the
 * unloaded animals page.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using Demat.ViewModel.Properties;

namespace Demat.ViewModel.ViewModels.Transporteur.Chargement
{
    public class CertificatTracesChauffeurViewModel : DematChauffeurViewModelBase, ISaisieEtapeTourneeViewModel
    {
        public int NumeroEtapeChargement { get; } = 2;
        public int NumeroEtapeDechargement { get; } = 2;

        #region Attributs
        private IBonEnlevement _beACompleter;
        private bool _rechercheLanceeSansResultat = false;
        private string _certificatTraces;
        private string _messageErreur;
        private string _texteTypeEtape;
        #endregion

        public string CertificatTraces
        {
            get => _certificatTraces;
            set =>Set(ref _certificatTraces, value, false);
        }

        public string MessageErreur
        {
            get => _messageErreur;
            set => Set(ref _messageErreur, value, false);
        }

        public TypeEtape TypeEtape { get; set; }
        public string TexteTypeEtape
        {
            get => _texteTypeEtape;
            set => Set(ref _texteTypeEtape, value, false);
        }

        #region Commands

        public ICommand ValiderCertificatCommand { get; }

        public ICommand NoCertsCommand { get; }
        #endregion

        public CertificatTracesChauffeurViewModel() : base()
        {
            CertificatTraces = null;
            ValiderCertificatCommand = new RelayCommand(async () =>
            {
                // Etape.NumeroCertificat is cleared before the check. An invalid entry therefore
                // leaves no number on the step and the page stays put, while a valid one is
                // written in upper case just before navigating.
                Etape.NumeroCertificat = null;
                ControlerValiditeSaisie();
                if(SaisieValide)
                {
                    Etape.NumeroCertificat = CertificatTraces.ToUpper();
                    AllerPageSuivanteAsync();
                }
            });
            // Skips the format check entirely and leaves Etape.NumeroCertificat as it already is.
            NoCertsCommand = new RelayCommand(()
            => AllerPageSuivanteAsync());
            MessageErreur = "";
            SaisieValide = false;
        }

        async public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            CertificatTraces = null;
            MessageErreur = "";
            UpdateNumeroEtape(TypeEtape, true);

            // Lower-cased resource text naming the kind of step; any TypeEtape other than
            // Chargement is treated as unloading.
            TexteTypeEtape = TypeEtape == TypeEtape.Chargement ? Resources.Chargement.ToLower() : Resources.Dechargement.ToLower();

            // A number already on the step is shown in upper case and validated just below, so
            // SaisieValide is true at once for a valid stored number.
            if (Etape != null && !string.IsNullOrWhiteSpace(Etape.NumeroCertificat) && !string.IsNullOrWhiteSpace(Etape.NumeroCertificat))
            {
                CertificatTraces = Etape.NumeroCertificat.ToUpper();
            }

            SaisieValide = false;
            ControlerValiditeSaisie();
        }

        public void ControleValidite()
        {
            ControlerValiditeSaisie();
        }

        /// <summary>
        /// Sets SaisieValide from the current entry. It must split on dots into at least five
        /// parts, and parts after the fifth are ignored. The first part must be exactly "INTRA",
        /// compared case-sensitively because the raw text is checked before upper-casing. The
        /// second and third parts must be two characters each, the fourth four and the fifth seven,
        /// and the last two must parse as Int32. For example "INTRA.AB.CD.1234.1234567" passes,
        /// while "INTRA.AB.CD.123.1234567" fails on the fourth part. An exception inside leaves
        /// SaisieValide unchanged.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            try
            {
                bool valide = false;

                // An empty or null entry is invalid but sets no error message.
                if (string.IsNullOrEmpty(CertificatTraces))
                {
                    valide = false;
                }
                else
                {
                    string[] mots = CertificatTraces.Split('.');
                    if (mots != null && mots.Length >= 5)
                    {
                        int num;
                        bool completer = Int32.TryParse(mots[3], out num);
                        bool completeCertificat = Int32.TryParse(mots[4], out num);
                        if ((mots[0] == "INTRA" && mots[1].Length == 2
                                               && mots[2].Length == 2
                                               && completer
                                               && mots[3].Length == 4
                                               && mots[4].Length == 7
                                               && completeCertificat))
                        {
                            valide = true;
                            MessageErreur = "";
                        }
                        else
                        {
                            MessageErreur = "La saisie n'est pas valide.";
                        }
                    }
                    else
                    {
                        MessageErreur = "La saisie n'est pas valide.";
                    }
                }

                SaisieValide = valide;
            }
            catch(Exception)
            {
            }
        }

        protected override void AllerPagePrecedente()
        {
            NavigationService.Navigate(typeof(ILieuEtapeView), false, Tournee, Etape);
        }

        protected override void AllerPageSuivanteAsync()
        {
            // Only the operator page receives TypeEtape; the unloading page gets just the round
            // and the step.
            if (TypeEtape == TypeEtape.Chargement)
            {
                NavigationService.Navigate(typeof(IOperateurTransportView), false, Tournee, Etape, TypeEtape);
            }      
            else
            {
                NavigationService.Navigate(typeof(IAnimauxDechargementView), false, Tournee, Etape);
            }
        }
        protected override bool AvantEnregistrementEtape()
        {
            Etape.NumeroCertificat = CertificatTraces.ToUpper();
            return true;
        }
    }
}
