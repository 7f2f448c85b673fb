/*
 * Wraps an ICamion for display with its transporteur, a favourite flag and star image, a selection
 * state and an optional command for adding it to favourites. CreerListe and both constructors go
 * through Init, which fills every field. A truck marked as added manually, or a null truck, gets
 * an editable validated ImmatriculationSaisie whose changes are forwarded through
 * FieldValueChanged. Any other truck only gets the read-only Immatriculation.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.Event;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Demat.ViewModel.Objects
{
    public class CamionAffiche : ObservableObject, IElementSelectionnable, INotifyPropertyChanged
    {
        #region Events
        public event EventHandler<FieldValueChangedEventArgs> FieldValueChanged;
        #endregion
        #region Fields
        private ValidationSaisieTexte _immatriculationSaisie;
        private bool _estSelectionne;
        #endregion
        #region Static Publics
        /// <summary>
        /// The command, null by default, is passed to every entry. When it is omitted,
        /// AjouterFavCommand stays null.
        /// </summary>
        public static IList<CamionAffiche> CreerListe(IList<ICamion> camions, string transporteur, ICommand command = null)
        {
            IList<CamionAffiche> objets = new List<CamionAffiche>();

            foreach (var camion in camions)
            {
                objets.Add(new CamionAffiche(transporteur, camion, command));
            }

            return objets;
        }
        #endregion
        #region Propriétés
        public int ID { get; private set; }
        public string Immatriculation { get; private set; }
        public ValidationSaisieTexte ImmatriculationSaisie
        {
            get { return _immatriculationSaisie; }
            set
            {
                this.Set<ValidationSaisieTexte>(ref this._immatriculationSaisie, value, "ImmatriculationSaisie");
            }
        }
        public string Transporteur { get; private set; }
        public bool EstAjouteManuellement { get; private set; }
        public string ImageName { get; set; }
        public bool EstFavori { get; set; }
        public bool EstSelectionne
        {
            get { return _estSelectionne; }
            set
            {
                this.Set<bool>(ref this._estSelectionne, value, "EstSelectionne");
            }
        }
        public ICommand AjouterFavCommand { get; private set; }
        #endregion
        #region Constructeurs
        /// <summary>
        /// This constructor leaves AjouterFavCommand null.
        /// </summary>
        public CamionAffiche(string transporteur, ICamion camion)
        {
            Init(transporteur, camion);
        }
        public CamionAffiche(string transporteur, ICamion camion, ICommand command)
        {
            this.AjouterFavCommand = command;
            Init(transporteur, camion);
        }

        /// <summary>
        /// A null camion is treated as added manually and leaves ID at 0, EstFavori false and
        /// ImageName null. Every call resets EstSelectionne to false.
        /// </summary>
        public void Init (string transporteur, ICamion camion)
        {
            if (camion != null)
            {
                this.ID = camion.ID;
                this.EstAjouteManuellement = camion.EstAjouteManuellement;
                this.EstFavori = camion.Favori;

                // The star image follows the favourite flag: a filled star for a favourite, an
                // empty one otherwise.
                if (camion.Favori)
                {
                    this.ImageName = "star_full.png";
                }
                else
                {
                    this.ImageName = "star_empty.png";
                }
            }
            else
            {
                this.EstAjouteManuellement = true;
            }

            this.Transporteur = transporteur;
            this.EstSelectionne = false;

            if (this.EstAjouteManuellement)
            {
                // The editable plate is capped at 20 characters and prefilled with the truck's
                // plate when there is a truck, or left null for a new blank entry.
                this.ImmatriculationSaisie = new ValidationSaisieTexte()
                {
                    MaxLength = 20,
                    ParentPropertyName="ImmatriculationSaisie",
                    ValeurSaisie = camion != null ? camion.Immatriculation : null
                };

                ImmatriculationSaisie.FieldValueChanged += (s, e) =>
                {
                    RaiseFieldValueChangedEvent(e);
                };
            }
            else
            {
                // camion cannot be null here, because a null camion always sets
                // EstAjouteManuellement to true and takes the branch above.
                this.Immatriculation = camion.Immatriculation;
            }
        }
        #endregion
        #region Privées
        /// <summary>
        /// Re-raises a plate field change with this truck entry as sender, and does nothing when
        /// there are no subscribers.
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
