/*
 * Turns INotification records into selectable pig-origin entries with three validated input
 * fields: IDM, Nombre and TypePorc. The parameterless constructor creates empty fields and
 * forwards changes from all three through FieldValueChanged. The record constructor prefills the
 * fields and also sets the read-only Libelle and Description, but forwards changes only from
 * Nombre. CreerListe applies one shared EstVerrouillee flag to every entry it builds.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.Event;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Demat.ViewModel.Objects
{
    public class OriginePorc : ObservableObject, IElementSelectionnable, INotifyPropertyChanged
    {
        #region Events
        public event EventHandler<FieldValueChangedEventArgs> FieldValueChanged;
        #endregion


        #region Fields
        private bool _estSelectionne;
        private ValidationSaisieTexte _idm;
        private ValidationSaisieEntier _nombre;
        private ValidationSaisieObjet _typePorc;
        #endregion

        #region Static Publics

        /// <summary>
        /// EstVerrouillee is set by the object initializer after the constructor runs, so the
        /// constructors never see it.
        /// </summary>
        public static IList<OriginePorc> CreerListe(IList<INotification> originesPorc, bool estVerrouillee)
        {
            IList<OriginePorc> objets = new List<OriginePorc>();

            foreach (var origine in originesPorc)
            {
                objets.Add(
                    new OriginePorc(origine)
                    {
                        EstVerrouillee = estVerrouillee
                    });
            }

            return objets;
        }
        #endregion

        #region Propriétés
        public int ID { get; private set; }
        public Guid GUID { get; private set; }
        public string Libelle { get; private set; }
        public string Description { get; private set; }
        public bool EstSelectionne
        {
            get { return _estSelectionne; }
            set
            {
                this.Set<bool>(ref this._estSelectionne, value, "EstSelectionne");
            }
        }
        public bool EstVerrouillee { get; set; }
        public ValidationSaisieTexte IDM
        {
            get { return _idm; }
            set
            {
                this.Set<ValidationSaisieTexte>(ref this._idm, value, "IDM");
            }
        }
        public ValidationSaisieEntier Nombre
        {
            get { return _nombre; }
            set
            {
                this.Set<ValidationSaisieEntier>(ref this._nombre, value, "Nombre");
            }
        }
        public ValidationSaisieObjet TypePorc
        {
            get { return _typePorc; }
            set
            {
                this.Set<ValidationSaisieObjet>(ref this._typePorc, value, "TypePorc");
            }
        }
        #endregion
        #region Constructeurs
        /// <summary>
        /// Blank entry for manual input; Nombre requires a value of at least 1.
        /// </summary>
        public OriginePorc()
        {
            IDM = new ValidationSaisieTexte() {ParentPropertyName="IDM" };
            IDM.FieldValueChanged += (s, e) =>
            {
                RaiseFieldValueChangedEvent(e);
            };
            Nombre = new ValidationSaisieEntier() { ValeurMin = 1, ParentPropertyName = "Nombre" };
            Nombre.FieldValueChanged += (s, e) =>
            {
                RaiseFieldValueChangedEvent(e);
            };
            TypePorc = new ValidationSaisieObjet() {ParentPropertyName="TypePorc" };
            TypePorc.FieldValueChanged += (s, e) =>
            {
                RaiseFieldValueChangedEvent(e);
            };
        }
        public OriginePorc(INotification origine)
        {
            this.ID = origine.ID;
            this.GUID = origine.GUID;
            // Libelle shows the notification's IDM text, the same value that prefills the IDM
            // field.
            this.Libelle = origine.IDM;
            // Combines the available count and the type, separated by a space. For example, 12
            // with a type whose text is T gives "12 T".
            this.Description = String.Format("{0} {1}", origine.NombreDisponible, origine.TypePorc);
            this.IDM = new ValidationSaisieTexte() { ValeurSaisie = origine.IDM, ParentPropertyName = "IDM" };
            this.TypePorc = new ValidationSaisieObjet() { ValeurSaisie = origine.TypePorc, ParentPropertyName = "TypePorc" };
            // Nombre keeps the minimum of 1 but starts at the available count. It is the only
            // field subscribed here, so edits to IDM or TypePorc on a record-based entry raise no
            // FieldValueChanged.
            this.Nombre = new ValidationSaisieEntier() { ValeurMin = 1, ValeurSaisie = origine.NombreDisponible, ParentPropertyName = "Nombre" };
            this.Nombre.FieldValueChanged += (s, e) =>
            {
                RaiseFieldValueChangedEvent(e);
            };
        }
        #endregion
        #region Privées
        /// <summary>
        /// Forwards a field's change with this entry as sender, and skips the call when nothing is
        /// subscribed.
        /// </summary>
        private void RaiseFieldValueChangedEvent(FieldValueChangedEventArgs args)
        {
            if (FieldValueChanged != null)
            {
                this.FieldValueChanged(this, args);
            }
        }

        #endregion
    }
}
