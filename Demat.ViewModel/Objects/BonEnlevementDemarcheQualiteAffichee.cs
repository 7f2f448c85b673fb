/*
 * Turns IBonEnlevementDemarcheQualite records into selectable display entries that carry their ID,
 * GUID, site quality-approach id, label and photo. CreerListe builds one entry per record through
 * the record-based constructor, which decides the starting selection. A record whose
 * IDSiteDemarcheQualite is null is treated as the "other" option and is the only kind that gets a
 * validated free-text label. Edits to that label are forwarded through FieldValueChanged with this
 * entry as sender. Property setters go through ObservableObject.Set, so bindings are notified on
 * each change.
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
    public class BonEnlevementDemarcheQualiteAffichee : ObservableObject, IElementSelectionnable, INotifyPropertyChanged
    {
        #region Events
        public event EventHandler<FieldValueChangedEventArgs> FieldValueChanged;
        #endregion

        #region Fields
        private bool _estSelectionne;
        private ValidationSaisieTexte _libelleDemarcheQualiteAutre;
        private Byte[] _photo;
        #endregion

        #region Static Publics

        /// <summary>
        /// Output keeps the input order and has one entry per record; an empty input gives an empty
        /// list, and a null input throws when the foreach starts.
        /// </summary>
        public static IList<BonEnlevementDemarcheQualiteAffichee> CreerListe(IList<IBonEnlevementDemarcheQualite> demarchesQualite, bool demarcheQualiteInitialisee)
        {
            IList<BonEnlevementDemarcheQualiteAffichee> objets = new List<BonEnlevementDemarcheQualiteAffichee>();

            foreach (var demarcheQualite in demarchesQualite)
            {
                objets.Add(new BonEnlevementDemarcheQualiteAffichee(demarcheQualite, demarcheQualiteInitialisee));
            }

            return objets;
        }
        #endregion

        #region Propriétés
        public int ID { get; private set; }
        public int IDSiteDemarcheQualite { get; private set; }
        public Guid GUID { get; private set; }
        public string Libelle { get; private set; }
        public bool EstSelectionne
        {
            get { return _estSelectionne; }
            set
            {
                this.Set<bool>(ref this._estSelectionne, value, "EstSelectionne");
            }
        }
        public ValidationSaisieTexte LibelleDemarcheQualiteAutre
        {
            get { return _libelleDemarcheQualiteAutre; }
            set
            {
                this.Set<ValidationSaisieTexte>(ref this._libelleDemarcheQualiteAutre, value, "LibelleDemarcheQualiteAutre");
            }
        }
        public Byte[] Photo
        {
            get { return _photo; }
            set
            {
                this.Set<Byte[]>(ref this._photo, value, "Photo");
            }
        }
        #endregion
        #region Constructeurs
        /// <summary>
        /// Only the free-text label is created here, so ID, IDSiteDemarcheQualite and GUID stay at
        /// their defaults (0, 0, Guid.Empty) and EstSelectionne starts false.
        /// </summary>
        public BonEnlevementDemarcheQualiteAffichee(bool estObligatoire)
        {
            this.LibelleDemarcheQualiteAutre = CreerLibelleDemarcheQualiteAutre(estObligatoire);
        }
        public BonEnlevementDemarcheQualiteAffichee(IBonEnlevementDemarcheQualite bonEnlevementDemarcheQualite, bool demarcheQualiteInitialisee)
        {
            this.ID = bonEnlevementDemarcheQualite.ID;
            this.GUID = bonEnlevementDemarcheQualite.GUID;

            // IDSiteDemarcheQualite is nullable on the record; when it is null, the property here
            // stays 0.
            if (bonEnlevementDemarcheQualite.IDSiteDemarcheQualite != null)
            {
                this.IDSiteDemarcheQualite = bonEnlevementDemarcheQualite.IDSiteDemarcheQualite.Value;
            }

            this.Libelle = bonEnlevementDemarcheQualite.SiteDemarcheQualite?.Libelle;

            // S'il ne s'agit pas de l'option autre, alors la sélection exprime si un bon enlèvement existe pour cela démarche qualité
            if (bonEnlevementDemarcheQualite.IDSiteDemarcheQualite != null)
            {
                // When demarcheQualiteInitialisee is true, selection follows whether the record is
                // stored: ID 12 gives true and ID 0 gives false. When it is false, every such
                // entry starts selected.
                this.EstSelectionne = demarcheQualiteInitialisee ? ID > 0 : true;
            }
            else
            {
                // The "other" option is selected only when it already has an ID above 0, whatever
                // demarcheQualiteInitialisee says.
                this.EstSelectionne = ID > 0;
                // The label is mandatory only when the entry starts selected. Entries with a site
                // id never reach this line, so their LibelleDemarcheQualiteAutre stays null.
                this.LibelleDemarcheQualiteAutre = CreerLibelleDemarcheQualiteAutre(EstSelectionne, bonEnlevementDemarcheQualite.LibelleDemarcheQualiteAutre);
            }

            this.Photo = bonEnlevementDemarcheQualite.Photo;
        }

        /// <summary>
        /// Builds the "other" text field, capped at 95 characters and prefilled with libelle (null
        /// by default). Its changes are forwarded to this entry's subscribers.
        /// </summary>
        private ValidationSaisieTexte CreerLibelleDemarcheQualiteAutre(bool estObligatoire, string libelle = null)
        {
            ValidationSaisieTexte item = new ValidationSaisieTexte()
            {
                ValeurSaisie = libelle,
                EstObligatoire = estObligatoire,
                MaxLength = 95,
                ParentPropertyName = "LibelleDemarcheQualiteAutre"
            };

            item.FieldValueChanged += (s, e) =>
            {
                RaiseFieldValueChangedEvent(e);
            };

            return item;
        }
        #endregion

        #region Privées
        /// <summary>
        /// The null check lets the event fire safely when nothing is subscribed. The sender is this
        /// entry, not the inner text field.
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
