using System.ComponentModel;
using System.Reflection;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Valderel.Core.Forms.Controls;
using GalaSoft.MvvmLight.Ioc;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Forms.Droid.Networking;
using XLabs.Platform.Device;
using Valderel.Core.Forms.Droid.Renderers;

[assembly: ExportRenderer(typeof(ValderelEntry), typeof(ValderelEntryRenderer))]

namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Entry renderer that adds editor actions, disables focus when the entry is disabled, and
    /// takes barcodes from Bluetooth input devices.
    /// </summary>
    public class ValderelEntryRenderer : EntryRenderer
    {
        private FieldInfo _handleKeyboardOnFocusField;
        protected bool HandleKeyboardOnFocus
        {
            get => (bool)(_handleKeyboardOnFocusField?.GetValue(this) ?? false);
            set => _handleKeyboardOnFocusField?.SetValue(this, value);
        }

        #region Constructeurs

        public ValderelEntryRenderer(Context context) : base(context)
        {
            // The field is looked up by name with reflection; Xamarin.Forms 5 no longer has it, the
            // lookup then gives null and HandleKeyboardOnFocus does nothing.
            _handleKeyboardOnFocusField = typeof(ValderelEntryRenderer).GetField("HandleKeyboardOnFocus", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        #endregion Constructeurs

        #region Méthodes

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            // Element is read before base runs, so it holds the element in place before the
            // change.
            ValderelEntry entry = (ValderelEntry)Element;

            base.OnElementChanged(e);

            if (Control != null && entry != null)
            {
                AndroidUtils.SetEditorAction(Control, entry);

                SetFocusable(Element.IsEnabled);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Entry.IsEnabled))
            {
                SetFocusable(Element.IsEnabled);
            }

            base.OnElementPropertyChanged(sender, e);
        }

        private void SetFocusable(bool value)
        {
            Control.Focusable = value;
            Control.FocusableInTouchMode = value;
            // With the entry disabled the keyboard is not handled on focus and the control cannot
            // take focus.
            HandleKeyboardOnFocus = value;
        }

        // Méthode appelée par BluetoothInputServiceAndroid lorsqu'un périphérique d'entrée Bluetooth envoie un code barre
        private void SetTextFromBluetoothInputDevice(string text)
        {
            // Récupération du composant
            ValderelEntry entry = (ValderelEntry)Element;

            // Problème avec Xamarin.Forms : la méthode GetType() du FormsApplicationPage provoque le crash de l'application si :
            // - l'application est en BackGround et que l'utilisateur utilise le pistolet d'une autre application
            // A la réouverture, tant que la saisie est faite par le pistolet, la page de l'application qui vas recevoir le code barre n'existe pas
            // La page est réinstanciée lorsque l'utilisateur fait un clic
            // Il faut donc vérifier que la page sur laquelle le contrôle est instancié est la page courante
            if (Element.GetParent<Page>() == Valderel.Core.Forms.Navigation.NavigationServiceForms.CurrentPage)
            {
                // Envoie du code barre sur le contrôle Entry
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A custom handler on the entry replaces the plain text assignment.
                    if (entry.SetTextFromBluetoothInputDeviceMethod != null)
                    {
                        entry.SetTextFromBluetoothInputDeviceMethod(text);
                    }
                    else
                    {
                        Control.Text = text;
                    }
                });
            }
        }

        /// <summary>
        /// Each device listener registered here is removed in OnDetachedFromWindow, using the same
        /// device list and method.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            ValderelEntry entry = (ValderelEntry)Element;
            if (entry.BluetoothInputDevices != null)
            {
                BluetoothInputServiceAndroid bluetoothInputService = SimpleIoc.Default.GetInstance<BluetoothInputServiceAndroid>();
                foreach (string bluetoothInputDevice in entry.BluetoothInputDevices)
                {
                    bluetoothInputService.AddListener(bluetoothInputDevice, SetTextFromBluetoothInputDevice);
                }
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            ValderelEntry entry = (ValderelEntry)Element;
            if (entry.BluetoothInputDevices != null)
            {
                BluetoothInputServiceAndroid bluetoothInputService = SimpleIoc.Default.GetInstance<BluetoothInputServiceAndroid>();
                foreach (string bluetoothInputDevice in entry.BluetoothInputDevices)
                {
                    bluetoothInputService.RemoveListener(bluetoothInputDevice, SetTextFromBluetoothInputDevice);
                }
            }
        }

        #endregion Méthodes
    }
}
