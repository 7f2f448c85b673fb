/*
 * Shows a signature image stored as a byte array, or a "no signature" label when there is none,
 * with edit and delete buttons. ImageData is a two-way bindable property, and its change callback
 * swaps the image and label and refreshes the buttons. Edit opens a modal signature page whose
 * callback writes the result back into ImageData. Delete asks a yes/no question and clears
 * ImageData on Yes. Button visibility depends on both ImageData and IsEnabled.
 */
using System;
using System.IO;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Valderel.Core.Navigation;
using Valderel.Core.Forms.Properties;

namespace Valderel.Core.Forms.Controls
{
    public partial class ValderelSignatureEditor : Grid
    {
        #region Properties
        /// <summary>
        /// Two-way mode lets values set by the edit page or by delete flow back to the bound
        /// source, and OnImageDataChanged runs after each change.
        /// </summary>
        public static readonly BindableProperty ImageDataProperty = BindableProperty.Create("ImageData", typeof(byte[]), typeof(ValderelSignatureEditor), null, BindingMode.TwoWay, null, OnImageDataChanged, null, null, null);

        public byte[] ImageData
        {
            get { return (byte[])GetValue(ImageDataProperty); }
            set { SetValue(ImageDataProperty, value); }
        }
        #endregion

        #region Constructor
        public ValderelSignatureEditor()
        {
            InitializeComponent();
        }
        #endregion

        #region Event handlers
        private static void OnImageDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ValderelSignatureEditor)bindable;
            if (control.ImageData != null)
            {
                // The lambda reads control.ImageData when the image source invokes it, not when
                // the source is assigned.
                control.Picture.Source = ImageSource.FromStream(() => new MemoryStream(control.ImageData));
                control.Picture.IsVisible = true;
                control.NoSignatureText.IsVisible = false;
            }
            else
            {
                control.Picture.IsVisible = false;
                control.Picture.Source = null;
                control.NoSignatureText.IsVisible = true;
            }
            control.UpdateButtons();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Keeps the buttons in step when only IsEnabled changes, since ImageData's callback
            // would not run then.
            if (propertyName == nameof(IsEnabled))
                UpdateButtons();
        }

        private void OnEditClicked(object sender, EventArgs e)
        {
            // The page's callback assigns ImageData, so the result passes through the change
            // callback and the binding.
            ValderelSignaturePage signaturePage = new ValderelSignaturePage(d => { ImageData = d; });
            Navigation.PushModalAsync(signaturePage);
        }

        private async void OnDeleteClicked(object sender, EventArgs e)
        {
            var result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, FormsResources.ConfirmationSuppressionSignature, FormsResources.ConfirmationSuppression);
            if (result == QuestionResult.Yes)
                ImageData = null;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Delete shows only when enabled and data exists, and edit shows whenever enabled. For
        /// example, an enabled editor with null data shows edit and hides delete.
        /// </summary>
        private void UpdateButtons()
        {
            if (ImageData != null)
                BtnDelete.IsVisible = IsEnabled;
            else
                BtnDelete.IsVisible = false;

            BtnEdit.IsVisible = IsEnabled;
        }
        #endregion
    }
}
