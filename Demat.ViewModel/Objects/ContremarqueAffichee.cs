/*
 * Wraps a contremarque for editing by holding its tatouage and nombre in validation-input objects:
 * text up to 7 characters, and an integer of at least 1. The constructor subscribes to each
 * field's FieldValueChanged and re-raises it from this object, with itself as sender, so a
 * listener needs only one subscription per line. CreerListe builds one wrapper per business
 * object, in input order, and copies its ID. Wrappers built from raw values keep ID 0.
 */
using System;
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight;

namespace Demat.ViewModel.Objects
{
    public class ContremarqueAffichee : ObservableObject
    {
        public static IList<ContremarqueAffichee> CreerListe(IList<IContremarque> contremarques)
        {
            IList<ContremarqueAffichee> lst = new List<ContremarqueAffichee>();
            foreach (var c in contremarques)
            {
                lst.Add(new ContremarqueAffichee(c));
            }
            return lst;
        }

        public ContremarqueAffichee(string tatouage = null, int? nombre = null)
        {
            Tatouage = new ValidationSaisieTexte
            {
                ValeurSaisie = tatouage,
                MaxLength = 7,
                ParentPropertyName = nameof(Tatouage)
            };
            // Only the instances created here are subscribed; an object assigned later through the
            // Tatouage or Nombre setter is not hooked up by this class.
            Tatouage.FieldValueChanged += (s, e) =>
            {
                RaiseFieldValueChangedEvent(e);
            };
            Nombre = new ValidationSaisieEntier
            {
                ValeurSaisie = nombre,
                ValeurMin = 1,
                ParentPropertyName = nameof(Nombre)
            };
            Nombre.FieldValueChanged += (s, e) =>
            {
                RaiseFieldValueChangedEvent(e);
            };
        }

        /// <summary>
        /// Chains to the value constructor so both fields get the same limits and forwarding, then
        /// copies only the ID from the business object.
        /// </summary>
        public ContremarqueAffichee(IContremarque contremarque)
            : this(contremarque.Tatouage, contremarque.Nombre)
        {
            ID = contremarque.ID;
        }

        public event EventHandler<Event.FieldValueChangedEventArgs> FieldValueChanged;

        public int ID { get; private set; }

        public Guid GUID { get; private set; }

        private ValidationSaisieTexte _tatouage;

        public ValidationSaisieTexte Tatouage
        {
            get { return _tatouage; }
            set { Set(ref _tatouage, value); }
        }

        private ValidationSaisieEntier _nombre;

        public ValidationSaisieEntier Nombre
        {
            get { return _nombre; }
            set { Set(ref _nombre, value); }
        }

        private bool _supprimable = true;
        public bool Supprimable
        {
            get { return _supprimable; }
            // Defaults to true; the expression overload of Set raises PropertyChanged for
            // Supprimable only when the value actually changes.
            set { Set(() => Supprimable, ref _supprimable, value); }
        }

        private void RaiseFieldValueChangedEvent(Event.FieldValueChangedEventArgs args)
        {
            // The null-conditional call skips raising when nobody has subscribed.
            FieldValueChanged?.Invoke(this, args);
        }
    }
}
