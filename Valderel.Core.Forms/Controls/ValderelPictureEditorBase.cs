/*
 * Base for a Grid-based photo editor whose state is the ImageData byte array. Setting ImageData by
 * binding, picking, capturing or deleting shows or hides the derived class's Image and then calls
 * the abstract UpdateButtons, which also runs when IsEnabled changes. UpdatePictureAsync gets a
 * photo through the CrossMedia API and stores its bytes, and DeleteImageAsync clears them after a
 * yes/no confirmation. Derived classes must assign Image before ImageData changes.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Xamarin.Forms;

using Plugin.Media;
using Plugin.Media.Abstractions;

using Valderel.Core.Forms.Properties;
using Valderel.Core.Navigation;

namespace Valderel.Core.Forms.Controls
{
    public abstract class ValderelPictureEditorBase : Grid
    {
        /// <summary>
        /// TwoWay by default, so bytes set by picking or deleting flow back to the bound source;
        /// the static callback forwards to the instance method.
        /// </summary>
        public static readonly BindableProperty ImageDataProperty =
            BindableProperty.Create(nameof(ImageData), typeof(byte[]), typeof(ValderelPictureEditor), null, propertyChanged: OnImageDataChanged, defaultBindingMode: BindingMode.TwoWay);
        public byte[] ImageData
        {
            get { return (byte[])GetValue(ImageDataProperty); }
            set { SetValue(ImageDataProperty, value); }
        }

        /// <summary>
        /// OnImageDataChanged and OnPictureSizeChanged both dereference this, so it must be
        /// assigned first.
        /// </summary>
        protected Image Image
        {
            get; set;
        }
        
        /// <summary>
        /// Set while a pick or capture is running, so a second request in the meantime returns at
        /// once.
        /// </summary>
        bool InUpdatePicture
        {
            get; set;
        }

        static void OnImageDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ValderelPictureEditorBase)bindable).OnImageDataChanged();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(IsEnabled))
            {
                this.UpdateButtons();
            }
        }

        protected abstract void UpdateButtons();

        /// <summary>
        /// Example: Width 400 with the default 0.75 gives 300; if HeightRequest is already 300
        /// nothing is queued. The update runs later on the main thread, and WidthRequest is set to
        /// the current Width.
        /// </summary>
        protected void OnPictureSizeChanged(double coefMultiplicateur = 0.75)
        {
            var heightRequest = this.Width * coefMultiplicateur;
            if (Image.HeightRequest != heightRequest)
            {
                Task.Run(new Action(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Image.WidthRequest = Image.Width;
                        Image.HeightRequest = heightRequest;
                    });
                }));
            }
        }

        protected virtual void OnImageDataChanged()
        {
            if (ImageData != null)
            {
                // The lambda reads ImageData when the image loads rather than now, and wraps it in
                // a new MemoryStream on each load.
                this.Image.Source = ImageSource.FromStream(() => new MemoryStream(ImageData));
                this.Image.IsVisible = true;
            }
            else
            {
                this.Image.IsVisible = false;
                this.Image.Source = null;
            }

            // Runs for both the null and the non-null case.
            this.UpdateButtons();
        }

        protected async void DeleteImageAsync()
        {
            // Only a Yes answer clears the data; going through the setter triggers
            // OnImageDataChanged and the two-way push.
            var result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, FormsResources.ConfirmationSuppressionPhoto, FormsResources.ConfirmationSuppression);
            if (result == QuestionResult.Yes)
            {
                this.ImageData = null;
            }
        }

        protected enum PictureSource
        {
            SelectPhoto,
            TakePhoto,
            /// <summary>
            /// Aliases share the values of SelectPhoto and TakePhoto, so either name matches the
            /// same switch case.
            /// </summary>
            GaleriePhoto = SelectPhoto,
            Appareil = TakePhoto,
        }
        protected async void UpdatePictureAsync(PictureSource source)
        {
            if (this.InUpdatePicture)
            {
                return;
            }

            try
            {
                this.InUpdatePicture = true;

                await CrossMedia.Current.Initialize();

                // SelectPhoto checks pick support and any other value checks for a camera; if the
                // check fails, only the CameraNonDisponible message is shown.
                if (source == PictureSource.SelectPhoto ? CrossMedia.Current.IsPickPhotoSupported : CrossMedia.Current.IsCameraAvailable)
                {
                    var options = new PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 85
                    };

                    MediaFile file = null;
                    switch (source)
                    {
                        case PictureSource.SelectPhoto:
                            file = await CrossMedia.Current.PickPhotoAsync(options: options);
                            break;
                        case PictureSource.TakePhoto:
                            file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                            {
                                PhotoSize = PhotoSize.Small,
                                CompressionQuality = 85
                            });
                            break;
                    }

                    // A null file leaves ImageData unchanged.
                    if (file != null)
                    {
                        byte[] bytes = null;
                        using (var input = file.GetStream())
                        {
                            // The array is sized to the stream's full length before reading.
                            bytes = new byte[input.Length];
                            input.Read(bytes, 0, (int)input.Length);
                        }

                        this.ImageData = bytes;
                    }
                }
                else
                {
                    await MessageService.Instance.DisplayErrorMessageAsync(FormsResources.CameraNonDisponible);
                }
            }
            catch (TaskCanceledException)
            { }
            catch (Exception ex)
            {
                await MessageService.Instance.DisplayErrorMessageAsync(ex.Message);
            }
            finally
            {
                // Clears the guard whether the call succeeded, was cancelled or failed, so later
                // requests are accepted.
                this.InUpdatePicture = false;
            }
        }
    }
}
