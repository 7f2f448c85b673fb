/*
 * Wraps a lot as a set of observable, validated input fields whose makeup depends on the removal
 * voucher type. Both constructors go through Initialize, which builds each validation object and
 * subscribes to its FieldValueChanged, so edits resurface through this object's own
 * FieldValueChanged. CreerListe maps lots in one pass, passing each lot's Tatouage as the tattoo
 * text.
 */
namespace Demat.ViewModel.Objects
{
    using System.Collections.Generic;
    using Business.BusinessObject.Interface;
    using ValidationSaisie;
    using GalaSoft.MvvmLight;
    using Event;

    /// <summary>
    /// Un lot lors de l'affichage.
    /// </summary>
    public class LotAffiche : ObservableObject
    {
        public static IList<LotAffiche> CreerListe(IList<ILot> lots, TypeBonEnlevement typeBonEnlevement)
        {
            // Keeps the input order, and every entry gets the same voucher type.
            IList<LotAffiche> resultat = new List<LotAffiche>();

            foreach (var lot in lots)
            {
                resultat.Add(new LotAffiche(lot.Tatouage, typeBonEnlevement, lot));
            }

            return resultat;
        }

        public ILot Lot { get; private set; }

        private ValidationSaisieObjet _typePorc;
        public ValidationSaisieObjet TypePorc
        {
            get { return _typePorc; }
            set { Set(ref _typePorc, value); }
        }

        private ValidationSaisieEntier _nombre;
        public ValidationSaisieEntier Nombre
        {
            get { return _nombre; }
            set { Set(ref _nombre, value); }
        }

        private ValidationSaisieTexte _tatouage;
        public ValidationSaisieTexte Tatouage
        {
            get { return _tatouage; }
            set { Set(ref _tatouage, value); }
        }

        private ValidationSaisieEntier _poids;
        public ValidationSaisieEntier Poids
        {
            get { return _poids; }
            set { Set(ref _poids, value); }
        }

        /// <summary>
        /// Starts true, so a row can be deleted until a caller sets it otherwise.
        /// </summary>
        private bool _supprimable = true;
        public bool Supprimable
        {
            get { return _supprimable; }
            set { Set(ref _supprimable, value); }
        }

        public event System.EventHandler<FieldValueChangedEventArgs> FieldValueChanged;

        public LotAffiche(string tatouage, TypeBonEnlevement typeBonEnlevement, ILot lot = null)
        {
            this.Lot = lot;
            // The null-conditional reads allow a null lot, in which case type, count and weight
            // start empty and only the tattoo text is filled.
            this.Initialize(tatouage, typeBonEnlevement, lot?.TypePorc, lot?.NombreEleveur, lot?.Poids);
        }

        public LotAffiche(string tatouage, TypeBonEnlevement typeBonEnlevement, ITypePorc typePorc,
            int? nombre, int? poids)
        {
            this.Initialize(tatouage, typeBonEnlevement, typePorc, nombre, poids);
        }

        public void Initialize(string tatouage, TypeBonEnlevement typeBonEnlevement, ITypePorc typePorc,
            int? nombre, int? poids)
        {
            this.TypePorc = new ValidationSaisieObjet
            {
                ValeurSaisie = typePorc,
                ParentPropertyName = "TypePorc"
            };
            // Re-raises inner changes with this object as sender, so a listener subscribes once
            // per lot instead of once per field.
            this.TypePorc.FieldValueChanged += (s, e) => RaiseFieldValueChangedEvent(e);

            this.Nombre = new ValidationSaisieEntier
            {
                ValeurMin = 1,
                ValeurSaisie = nombre,
                ParentPropertyName = "Nombre"
            };
            this.Nombre.FieldValueChanged += (s, e) => RaiseFieldValueChangedEvent(e);

            // Transfert vouchers get a weight field and no tattoo, and Abattoir vouchers get a
            // tattoo and no weight. Through a constructor, any other type leaves both Poids and
            // Tatouage null, so bindings to them must accept null.
            if (typeBonEnlevement == TypeBonEnlevement.Transfert)
            {
                // A null typePorc gives false, so the weight is neither required nor shown. Weight
                // becomes required and visible only when the pig type has PoidsObligatoire set.
                var poidsObligatoire = typePorc != null && typePorc.PoidsObligatoire;

                this.Poids = new ValidationSaisieEntier
                {
                    ValeurMin = 0,
                    ValeurSaisie = poids,
                    EstObligatoire = poidsObligatoire,
                    EstVisible = poidsObligatoire,
                    ParentPropertyName = "Poids"
                };
                this.Poids.FieldValueChanged += (s, e) => RaiseFieldValueChangedEvent(e);
            }
            else if (typeBonEnlevement == TypeBonEnlevement.Abattoir)
            {
                this.Tatouage = new ValidationSaisieTexte
                {
                    ValeurSaisie = tatouage,
                    MaxLength = 7,
                    ParentPropertyName = "Tatouage"
                };
                this.Tatouage.FieldValueChanged += (s, e) => RaiseFieldValueChangedEvent(e);
            }
        }

        private void RaiseFieldValueChangedEvent(FieldValueChangedEventArgs args)
        {
            // With no subscriber the event is null, and the null-conditional call makes raising it
            // do nothing.
            this.FieldValueChanged?.Invoke(this, args);
        }
    }
}
