/*
 * Runs the driver's animal-unloading step of a tour. On opening, it loads the count records for
 * the tour or this stop and turns them into lots, sorted by description, where the driver enters
 * unloaded counts and weights. Each count edit recomputes a running total, and that total together
 * with the entry errors decides SaisieValide. Going forward checks each filled lot's removal slip
 * against this stop's site and type, then picks the group page or the send confirmation. Before
 * the stop is saved, the lots of each slip must be unloaded all together; the slips are then
 * relinked to this stop, and extra animals and weights are written back onto the counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.ViewModel.Objects;
using Valderel.Core.Navigation;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Utils;
using Valderel.Core.Exceptions;
using Demat.ViewModel.Event;
using Demat.ViewModel.ViewModels.Transporteur.Commun;

namespace Demat.ViewModel.ViewModels.Transporteur.Dechargement
{
    public class AnimauxDechargementViewModel : DematChauffeurViewModelBase, ISaisieEtapeTourneeViewModel
    {
        private int _total;
        private ObservableCollection<LotSaisiChauffeur> _lotsSaisisChauffeur;

        public int NumeroEtapeChargement { get; }
        public int NumeroEtapeDechargement { get; set; }

        public ObservableCollection<LotSaisiChauffeur> LotsSaisisChauffeur
        {
            get => _lotsSaisisChauffeur;

            set => Set(ref _lotsSaisisChauffeur, value);
        }

        /// <summary>
        /// Sites whose ID starts with 99 have no acceptance step, so unloading becomes step 3
        /// instead of 2. A truck has no site ID.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            NumeroEtapeDechargement = 2;

            // Pour un site dont l'identifiant commence par 99, il n'y a pas d'acceptation
            if (!string.IsNullOrEmpty(Etape.IDBdPorcSite) && Etape.IDBdPorcSite.StartsWith("99", StringComparison.Ordinal))
            {
                NumeroEtapeDechargement = 3;
                UpdateNumeroEtape(Etape.Type, true);
            }
            else
                UpdateNumeroEtape(Etape.Type, false);

            SaisieValide = false;

            // Fetches the count records for the tour or this unloading stop, then builds one lot
            // per record for this stop.
            var nombresChargement = await Demat.Business.BusinessService.BusinessServices.NombreService.FindByIdTourneeOrIdEtapeDechargementAsync(Tournee.ID, Etape.ID);

            var lots = await LotSaisiChauffeur.CreerListeAsync(null, nombresChargement, Etape);

            LotsSaisisChauffeur = new ObservableCollection<LotSaisiChauffeur>(lots.OrderBy(l => l.Description).ToList());

            // Each lot starts unselected with a driver count of 0. Each lot reports edits through
            // OnFieldValueValueChanged. A recorded piglet weight is copied into the weight field.
            foreach (LotSaisiChauffeur lot in LotsSaisisChauffeur)
            {
                lot.EstSelectionne = false;
                lot.FieldValueChanged += OnFieldValueValueChanged;
                lot.NombreChauffeur.ValeurSaisie = 0;

                if (lot.Nombre.PoidsTotalPorcelet.HasValue)
                    lot.PoidsTotal.ValeurSaisie = lot.Nombre.PoidsTotalPorcelet;
            }

            // With a single lot there is nothing to choose, so it is preselected.
            if (LotsSaisisChauffeur.Count() == 1)
                LotsSaisisChauffeur[0].EstSelectionne = true;

            MajTotal();

            // Cleared last, after the handler is attached and the lots are filled, so the view
            // opens as unmodified.
            _modifie = false;
        }

        public override void OnViewClosed(IView view)
        {
            base.OnViewClosed(view);

            // Detaching the handler stops the lots from calling back into this view model once the
            // view has closed.
            foreach (LotSaisiChauffeur lotAbattoir in LotsSaisisChauffeur)
            {
                lotAbattoir.FieldValueChanged -= OnFieldValueValueChanged;
            }
            LotsSaisisChauffeur?.Clear();
        }

        protected override void AllerPagePrecedente()
        {
            // Goes back to the stop-location page with the same tour and stop.
            NavigationService.Navigate(typeof(ILieuEtapeView), false, Tournee, Etape);
        }

        protected override async void AllerPageSuivanteAsync()
        {
            // A web service failure while fetching removal slips is shown to the driver, and the
            // checks below still run.
            try
            {
                await BonEnlevementUtils.ObtenirBonsEnlevementAsync(Etape);
            }
            catch (Demat.Business.WebService.WebServiceException exception)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(exception.Message, Properties.Resources.Erreur);
            }
            // Only lots with a non-zero driver count are checked, whether or not they are
            // selected. The first conflict shows a message, sends the driver back to the location
            // page and ends the method.
            foreach (var lot in LotsSaisisChauffeur)
            {
                if (lot.NombreChauffeur.ValeurSaisie.ToString() != "0")
                {
                    IBonEnlevement bon = null;
                    int idbon = 0;
                    if(lot.IDBonEnlevement != null)
                    {
                        idbon = (int)lot.IDBonEnlevement;

                    }
                    if (idbon != 0)
                        bon = await Demat.Business.BusinessService.BusinessServices.BonEnlevementService.GetByIDWithChildrenAsync(idbon);
                    if (bon != null)
                    {
                        // A slip whose loading site is this stop's site would unload where it was
                        // loaded.
                        if (bon.IDBdPorcSiteChargement == Etape.IDBdPorcSite)
                        {
                            await MessageService.Instance.DisplayInfoMessageAsync("L'origine du bon est identique à la destination", "Erreur");
                            AllerPagePrecedente();
                            return;
                        }
                        if (bon.TypeBonEnlevement == TypeBonEnlevement.Abattoir && Etape.TypeSite == TypeSite.Elevage)
                        {
                            await MessageService.Instance.DisplayInfoMessageAsync("Vous avez récupérer un bon de type abattoir et avez sélectionner une destination de type élevage", "Erreur");
                            AllerPagePrecedente();
                            return;
                        }
                        if (bon.TypeBonEnlevement == TypeBonEnlevement.Transfert && Etape.TypeSite == TypeSite.Abattoir)
                        {
                            await MessageService.Instance.DisplayInfoMessageAsync("Vous avez récupérer un bon de type élevage et avez sélectionner une destination de type abattoir", "Erreur");
                            AllerPagePrecedente();
                            return;
                        }
                    }

                }
            }
            // Unlike the check above, this part looks only at selected lots. It collects their
            // slaughterhouse-type slips that have no group and are not from an independent farm.
            var bons = await BusinessServices.BonEnlevementService.FindAll();
            var bonsselectionnes = LotsSaisisChauffeur.Where(lot => lot.EstSelectionne);
            List<int> idBonEnlevement = new List<int>();
            foreach (var lot in bonsselectionnes)
            {
                if (lot.IDBonEnlevement != null)
                    idBonEnlevement.Add((int)lot.IDBonEnlevement);
            }
            IList<IBonEnlevement> bonsSelectionnes = new List<IBonEnlevement>();
            foreach (int id in idBonEnlevement)
            {
                var bon = bons.First(b => b.ID == id);
                if (bon.TypeBonEnlevement == TypeBonEnlevement.Abattoir)
                {
                    if (bon.IDGroupement == null && bon.ElevageIndependant != true)
                        bonsSelectionnes.Add(bon);
                }
            }
            // && binds before ||. So a slaughterhouse stop with a farm-to-slaughterhouse slip that has
            // no group and no independent farm goes to the group page. So does any stop that itself
            // has a group or is an independent farm. Everything else goes to send confirmation.
            if (Etape.TypeSite == TypeSite.Abattoir && bonsSelectionnes.Count > 0 || Etape.IDGroupement != null || Etape.ElevageIndependant == true)
            {
                NavigationService.Navigate(typeof(IGroupementParChauffeurView), false, Tournee, Etape);
            }
            else
            {
                NavigationService.Navigate(typeof(IConfirmationEnvoiEtapeView), false, Tournee, Etape, EtatBonEnlevement.AcceptationEnCours, typeof(IAnimauxDechargementView), typeof(IDetailDechargementView), new object[] { Tournee, Etape });
            }
        }


        /// <summary>
        /// Sums the driver counts. Invalid or empty entries count as 0, and so does a value that
        /// does not parse as an int. Example: 3, an invalid entry and 5 give 8.
        /// </summary>
        private void MajTotal()
        {
            _total = LotsSaisisChauffeur.Select(l =>
            {
                if (l.NombreChauffeur.ValeurInvalide || l.NombreChauffeur.ValeurSaisie == null)
                    return (0);
                else
                {
                    int.TryParse(l.NombreChauffeur.ValeurSaisie.ToString(), out var cpt);
                    return (cpt);
                }
            }).Sum(n => n);
            ControlerValiditeSaisie();
        }

        /// <summary>
        /// The entry is valid only when the total is above 0 and no lot has an invalid count. For
        /// example, a total of 8 with one invalid entry is still not valid.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            var valide = true;
            foreach (var lot in LotsSaisisChauffeur)
            {
                if (lot.NombreChauffeur.ValeurInvalide)
                {
                    valide = false;
                    break;
                }
            }

            SaisieValide = _total > 0 && valide;
        }

        protected override async Task<bool> AvantEnregistrementEtapeAsync()
        {
            // Lots are sorted by slip ID so that the lots of one slip follow each other. The first
            // lot of each slip sets whether that slip is unloaded (count > 0), and an unloaded
            // slip's ID is kept.
            var idsBonEnlevementDecharges = new HashSet<int>();
            var lots = LotsSaisisChauffeur.OrderBy(l => l.IDBonEnlevement).ToList();
            var dechargementComplet = true;
            int idBonEnlevement = 0;
            bool premierLotDecharge = false;
            string lieu = null;

            foreach (var lotTransporteur in lots)
            {
                // A lot counts as unloaded when its driver count is above 0.
                var estSelectionne = (int)lotTransporteur.NombreChauffeur.ObtenirValeur() > 0;

                if (lotTransporteur.IDBonEnlevement != idBonEnlevement)
                {
                    if (lotTransporteur.IDBonEnlevement != null)
                    {
                        idBonEnlevement = (int)lotTransporteur.IDBonEnlevement;
                        premierLotDecharge = estSelectionne;
                        if (estSelectionne == false)
                            continue;
                        else
                        {
                            if (lotTransporteur.IDBonEnlevement == null)
                                continue;
                            else
                            {
                                idsBonEnlevementDecharges.Add(((int)lotTransporteur.IDBonEnlevement));
                                continue;
                            }
                        }
                    }
                }
               
                // A later lot of the same slip must match the first lot's state. Example: slip 7
                // has lot A with 5 animals and lot B with 0. A marks the slip unloaded, so B
                // differs; the scan stops and the error names B's loading place.
                if (premierLotDecharge != estSelectionne)
                {
                    dechargementComplet = false;
                    lieu = lotTransporteur.LieuChargement;
                    break;
                }

            }

            if (!dechargementComplet)
                throw new BusinessException(string.Format(Properties.Resources.DechargementIncomplet, lieu));

            // Slips linked to this stop that were not unloaded lose their link to it. The unloaded
            // slips are then linked to this stop. Both saves start here and are awaited at the
            // end.
            var bonsEnlevementDepart = await BusinessServices.BonEnlevementService.FindByIDEtapeDechargementAsync(Etape.ID);
            var bonsenlevementaDecocher = bonsEnlevementDepart.Where(b => !idsBonEnlevementDecharges.Contains(b.ID)).ToList();
            foreach (var bon in bonsenlevementaDecocher)
            {
                bon.IDEtapeDechargement = null;
            }
            var saveTask = BusinessServices.BonEnlevementService.SaveAsync(bonsenlevementaDecocher);
            var selectedIds = idsBonEnlevementDecharges.ToList();
            var bonsenlevement = await BusinessServices.BonEnlevementService.GetItemsByIDAsync(selectedIds);
            foreach (var bon in bonsenlevement)
            {
                bon.IDEtapeDechargement = Etape.ID;
            }
            var saveetapeTask = BusinessServices.BonEnlevementService.SaveAsync(bonsenlevement);

            IList<INombre> nombres = new List<INombre>();
            foreach (var lotChargement in LotsSaisisChauffeur)
            {
                var nombre = lotChargement.Nombre;
                // Animals beyond the expected number are recorded as extras. Example: a driver
                // count of 12 against 10 expected gives 2; 8 against 10 gives 0.
                if ((int)lotChargement.NombreChauffeur.ObtenirValeur() > nombre.NombreAnimaux)
                {
                    nombre.NombreSupplementaires = (int)lotChargement.NombreChauffeur.ObtenirValeur() - (int)nombre.NombreAnimaux;
                }
                else
                {
                    nombre.NombreSupplementaires = 0;
                }
                // For type IDs 3 and 4, the entered total weight is parsed into
                // PoidsTotalPorcelet. Without a weight entry it becomes 0, and an empty entry
                // leaves it unchanged.
                if (nombre.IDTypePorc == 3 || nombre.IDTypePorc == 4)
                {
                    if (lotChargement != null && lotChargement.PoidsTotal.ValeurSaisie != null)
                    {
                        if (!string.IsNullOrEmpty(lotChargement.PoidsTotal.ValeurSaisie.ToString()))
                            nombre.PoidsTotalPorcelet = int.Parse(lotChargement.PoidsTotal.ValeurSaisie.ToString());
                    }
                    else
                        nombre.PoidsTotalPorcelet = 0;
                }
                nombres.Add(nombre);
            }

            Etape.Commentaire = string.Empty;

            // The count records are saved first. After that, the method waits for the two slip
            // saves started above.
            await BusinessServices.NombreService.SaveAsync(nombres);
            await saveTask;
            await saveetapeTask;

            return true;
        }

        private void OnFieldValueValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            var lotchargement = (LotSaisiChauffeur)sender;

            _modifie = true;

            // Any field edit marks the view modified, but only a driver-count edit recomputes the
            // total and validity.
            if (e.ParameterName == nameof(LotSaisiChauffeur.NombreChauffeur))
            {
                MajTotal();
            }
        }
    }
}
