/*
 * Holds one input field's value and validation state for binding. Setting ValeurSaisie runs the
 * type-specific ValiderValeurSaisie override, which sets MessageErreur and ValeurInvalide, and
 * then raises FieldValueChanged tagged with ParentPropertyName. Error texts come from a per-type
 * dictionary that subclasses extend and callers may reword. AjouterErreur and SupprimerErreur let
 * outside code set or clear errors that the field's own rules do not produce.
 */
using Demat.ViewModel.Event;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;

namespace Demat.ViewModel.ValidationSaisie
{
    public abstract class ValidationSaisieBase : ObservableObject
    {
        /// <summary>
        /// Maps an error kind to its message. The base constructor fills the EstObligatoire and
        /// "Invalide" keys before any subclass constructor adds its own keys.
        /// </summary>
        protected Dictionary<string, string> _messagesErreur;
        private object _valeurSaisie;

        private bool _valeurInvalide;

        private string _messageErreur;



        public event EventHandler<FieldValueChangedEventArgs> FieldValueChanged;

        private bool _estObligatoire = true;
        public bool EstObligatoire
        {
            get { return _estObligatoire; }
            set { Set(ref _estObligatoire, value); }
        }

        private bool _estVisible = true;
        public bool EstVisible
        {
            get { return _estVisible; }
            set
            {
                if (Set(ref _estVisible, value))
                {
                    // Hiding the field clears its value through the setter, so the field is
                    // revalidated and FieldValueChanged is raised.
                    if (!EstVisible)
                        ValeurSaisie = null;
                }
            }
        }

        public string ParentPropertyName { get; set; }

        public object ValeurParDefaut { get; set; }

        public object ValeurSaisie
        {
            get { return _valeurSaisie; }
            set
            {
                object oldValue = _valeurSaisie;
                if (Set(ref _valeurSaisie, value))
                {
                    // A change that keeps the same text, such as the integer 5 replacing the
                    // string "5", is stored but neither revalidated nor announced.
                    if (value != null && oldValue != null && value.ToString() == oldValue.ToString())
                        return;

                    // An override may write ValeurSaisie again to normalise it. That nested write
                    // runs this setter again and raises its own event before this one.
                    ValiderValeurSaisie();
                    FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(ParentPropertyName, oldValue));
                }
            }
        }

        public bool ValeurInvalide
        {
            get { return _valeurInvalide; }
            set { Set(ref _valeurInvalide, value); }
        }

        public string MessageErreur
        {
            get { return _messageErreur; }
            set { Set(ref _messageErreur, value); }
        }


        public ValidationSaisieBase()
        {
            _messagesErreur = new Dictionary<string, string>
            {
                { nameof(EstObligatoire), Resources.ErreurChampObligatoire },
                { "Invalide", Resources.ChampInvalide }
            };
        }

        public abstract object ObtenirValeur();

        /// <summary>
        /// Only flags a missing required value. On success it returns true without clearing an
        /// earlier error and leaves that to overrides.
        /// </summary>
        public virtual bool ValiderValeurSaisie()
        {
            if (EstObligatoire && !ChampRenseigne())
            {
                MessageErreur = _messagesErreur[nameof(EstObligatoire)];
                ValeurInvalide = true;
                return false;
            }
            return true;
        }

        public virtual bool ChampRenseigne()
        {
            // An empty string counts as not filled, but a string of only whitespace counts as
            // filled.
            if (ValeurSaisie is string valeur)
            {
                return !string.IsNullOrEmpty(valeur);
            }

            return ValeurSaisie != null;
        }

        public bool EstValeurParDefaut()
        {
            // Compares text forms when both values are set. Otherwise the result is true only when
            // both are null.
            if (ValeurSaisie != null && ValeurParDefaut != null)
                return ValeurSaisie.ToString() == ValeurParDefaut.ToString();

            return ValeurSaisie == ValeurParDefaut;
        }

        public void AjouterErreur(string messageErreur)
        {
            // The first error wins: a field that is already invalid keeps its current message.
            if (ValeurInvalide)
                return;

            MessageErreur = messageErreur;
            ValeurInvalide = true;
        }

        public void SupprimerErreur(string messageErreur)
        {
            // Clears the error only when the given text is exactly the current message, so one
            // caller cannot remove another caller's error.
            if (MessageErreur != messageErreur)
                return;

            ValeurInvalide = false;
            MessageErreur = string.Empty;
        }

        public bool ModifierMessageErreur(string typeErreur, string message)
        {
            // Only existing kinds can be reworded, and blank text is refused. The return value
            // tells whether the replacement happened.
            if (_messagesErreur.ContainsKey(typeErreur) && !string.IsNullOrWhiteSpace(message))
            {
                _messagesErreur[typeErreur] = message;
                return true;
            }

            return false;
        }
    }
}
