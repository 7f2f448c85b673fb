/*
 * Builds the lots a driver confirms or enters for a loading or unloading step, and exposes each
 * lot's editable fields to the view. CreerListeAsync works in one of two modes: when lots are
 * given, it makes one entry per grouped lot and pre-fills it from any matching driver count;
 * otherwise, it makes one entry per recorded count. Each entry is built by the constructor, which
 * creates four validated input fields. Changes in any of these fields are re-raised through the
 * lot's single FieldValueChanged event, so a screen subscribes once per lot instead of once per
 * field.
 */
namespace Demat.ViewModel.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Business.BusinessObject.Interface;
    using Demat.Business.BusinessService;
    using Event;
    using GalaSoft.MvvmLight;
    using ValidationSaisie;

    /// <summary>
    /// Un lot d'animaux saisi par le chauffeur lors d'une étape (chargement ou déchargement) : site
    /// d'origine, type de porc, nombre et poids, rattaché à un bon d'enlèvement.
    /// </summary>
    public class LotSaisiChauffeur : ObservableObject
    {
        /// <summary>
        /// Crée les lots de l'étape : au chargement un lot par lot regroupé des bons, au déchargement
        /// un lot par nombre chargé.
        /// </summary>
        public static async Task<IList<LotSaisiChauffeur>> CreerListeAsync(IList<IReadOnlyLotRegroupe> lots, IList<INombre> nombres, IEtape etape, IList<IBonEnlevement> bonsEnlevement = null)
        {
            // Slip ids come from the lots when they are given, otherwise from the counts, so
            // nombres must be non-null when lots is null. Distinct ensures each slip is requested
            // only once.
            var idsBonsEnlevement = (lots != null ? lots.Select(l => l.IDBonEnlevement) : nombres.Select(n => n.IDBonEnlevement)).Distinct().ToList();
            // A caller that already holds the slips skips the service call. Their list is used as
            // given, not filtered to these ids.
            if (bonsEnlevement == null)
            {
                bonsEnlevement = await BusinessServices.BonEnlevementService.GetItemsByIDAsync(idsBonsEnlevement);
            }
            // All pig types are loaded once and then matched by ID for each lot, instead of being
            // queried per lot.
            var typesPorc = await BusinessServices.TypePorcService.GetAsync();

            IList<LotSaisiChauffeur> resultat = new List<LotSaisiChauffeur>();

            // A non-null lots list selects the first branch; the else branch builds from counts
            // alone.
            if (lots != null)
            {
                foreach (var lot in lots)
                {
                    // If no slip matches, bon is null, and the origin-site id, description and
                    // link all become null.
                    var bon = bonsEnlevement.FirstOrDefault(b => b.ID == lot.IDBonEnlevement);
                    // A count matches only if it has the same slip, the same pig type and the
                    // Chauffeur type; when several match, the first is used.
                    var nombre = nombres?.FirstOrDefault(n => n.IDBonEnlevement == lot.IDBonEnlevement && n.IDTypePorc == lot.IDTypePorc && n.Type == TypeNombre.Chauffeur);
                    // The initial count is the breeder's total, falling back to the planned total.
                    // A lot starts selected only when a driver count was already recorded for it.
                    var lotSaisi = new LotSaisiChauffeur(etape.Type, etape.TypeSite, nombre, typesPorc.FirstOrDefault(t => t.ID == lot.IDTypePorc),
                        lot.TotalEleveur ?? lot.TotalPrevu, bon?.IDBdPorcSiteChargement, DecrireSite(bon), lot.IDBonEnlevement, bon?.Lien)
                    {
                        DateBE = bon?.DateCreation,
                        EstSelectionne = nombre != null
                    };
                    // The constructor leaves the count and weight fields empty, so they are filled
                    // here after construction.
                    lotSaisi.NombreChauffeur.ValeurSaisie = nombre?.NombreAnimaux;
                    // A recorded weight wins over the lot's weight and is stored as text. For
                    // example, with no count and TotalPoids 1200, the field receives "1200"; if
                    // both are null, it stays null.
                    lotSaisi.PoidsTotal.ValeurSaisie = (nombre?.PoidsTotalPorcelet ?? lot.TotalPoids)?.ToString();
                    resultat.Add(lotSaisi);
                }
            }
            else
            {
                // Lots built from counts are not pre-selected, and their driver count and weight
                // fields are left empty; the recorded NombreAnimaux becomes the initial count.
                foreach (var nombre in nombres)
                {
                    var bon = bonsEnlevement.FirstOrDefault(b => b.ID == nombre.IDBonEnlevement);
                    // The pig type carried by the count is preferred, and the loaded list is
                    // searched only when it is null.
                    resultat.Add(new LotSaisiChauffeur(etape.Type, etape.TypeSite, nombre, nombre.TypePorc ?? typesPorc.FirstOrDefault(t => t.ID == nombre.IDTypePorc),
                        nombre.NombreAnimaux, bon?.IDBdPorcSiteChargement, DecrireSite(bon), nombre.IDBonEnlevement, bon?.Lien)
                    {
                        DateBE = bon?.DateCreation
                    });
                }
            }

            return resultat;
        }

        /// <summary>
        /// Joins the loading site's id and its company name with a space, for example "S1" and
        /// "Farm" give "S1 Farm". A blank name gives the id alone.
        /// </summary>
        private static string DecrireSite(IBonEnlevement bon)
        {
            if (bon == null)
            {
                return null;
            }

            return string.IsNullOrWhiteSpace(bon.RaisonSocialeSiteChargement)
                ? bon.IDBdPorcSiteChargement
                : bon.IDBdPorcSiteChargement + " " + bon.RaisonSocialeSiteChargement;
        }

        private bool _estSelectionne;
        private int? _idBonEnlevement;

        public TypeEtape TypeEtape { get; private set; }

        public TypeSite TypeSite { get; private set; }

        /// <summary>
        /// Nombre enregistré pour ce lot (null pour un lot ajouté par le chauffeur)
        /// </summary>
        public INombre Nombre { get; private set; }

        /// <summary>
        /// Nombre d'animaux annoncé (ou chargé, au déchargement)
        /// </summary>
        public int? NombreInitial { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Lieu de chargement du lot (site d'origine décrit)
        /// </summary>
        public string LieuChargement
        {
            get { return Description; }
        }

        public string DescriptionBE
        {
            // The link is shown only for a positive slip id; a null or zero id gives null.
            get { return IDBonEnlevement.HasValue && IDBonEnlevement > 0 ? Lien : null; }
        }

        public string Lien { get; private set; }

        public DateTime? DateBE { get; set; }

        public int? IDBonEnlevement
        {
            get { return _idBonEnlevement; }
            // DescriptionBE depends on the slip id, so it is notified whenever the id actually
            // changes.
            set { if (Set(ref _idBonEnlevement, value)) RaisePropertyChanged(nameof(DescriptionBE)); }
        }

        public bool EstSelectionne
        {
            get { return _estSelectionne; }
            set { Set(ref _estSelectionne, value); }
        }

        public ValidationSaisieTexte IDM { get; private set; }

        public ValidationSaisieObjet TypePorc { get; private set; }

        public ValidationSaisieEntier NombreChauffeur { get; private set; }

        public ValidationSaisieEntier PoidsTotal { get; private set; }

        public event EventHandler<FieldValueChangedEventArgs> FieldValueChanged;

        public LotSaisiChauffeur(TypeEtape typeEtape, TypeSite typeSite, INombre nombre, ITypePorc typePorc, int? nombreInitial,
            string idm, string description, int? idBonEnlevement, string lien)
        {
            TypeEtape = typeEtape;
            TypeSite = typeSite;
            Nombre = nombre;
            NombreInitial = nombreInitial;
            Description = description;
            Lien = lien;
            // Assigned to the backing field so that no change notification fires during
            // construction.
            _idBonEnlevement = idBonEnlevement;

            // Chaque champ relaie ses changements sur le lot, avec le nom du champ.
            IDM = new ValidationSaisieTexte { ValeurSaisie = idm, EstObligatoire = false, ParentPropertyName = nameof(IDM) };
            // The lot is passed as sender while the field's event args are kept, and their
            // ParentPropertyName tells which field changed.
            IDM.FieldValueChanged += (s, e) => FieldValueChanged?.Invoke(this, e);

            TypePorc = new ValidationSaisieObjet { ValeurSaisie = typePorc, ParentPropertyName = nameof(TypePorc) };
            TypePorc.FieldValueChanged += (s, e) => FieldValueChanged?.Invoke(this, e);

            // The count and weight are optional but cannot be negative.
            NombreChauffeur = new ValidationSaisieEntier { ValeurMin = 0, EstObligatoire = false, ParentPropertyName = nameof(NombreChauffeur) };
            NombreChauffeur.FieldValueChanged += (s, e) => FieldValueChanged?.Invoke(this, e);

            PoidsTotal = new ValidationSaisieEntier { ValeurMin = 0, EstObligatoire = false, ParentPropertyName = nameof(PoidsTotal) };
            PoidsTotal.FieldValueChanged += (s, e) => FieldValueChanged?.Invoke(this, e);
        }
    }
}
