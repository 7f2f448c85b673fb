/*
 * Declares a view that carries its image content, colour inversion flag and size as bindable
 * properties, each defaulting to one-way binding; the class itself holds no drawing logic.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelImage : View
	{
        /// <summary>
        /// Typed as object with a null default, so any value type can be stored here.
        /// </summary>
        public static readonly BindableProperty ImageDataProperty = BindableProperty.Create(nameof(ImageData), typeof(object), typeof(ValderelImage), null, BindingMode.OneWay);

        public object ImageData
        {
            get { return GetValue(ImageDataProperty); }
            set { SetValue(ImageDataProperty, value); }
        }

        public static readonly BindableProperty InvertImageProperty = BindableProperty.Create(nameof(InvertImage), typeof(bool), typeof(ValderelImage), false, BindingMode.OneWay);

        public bool InvertImage
        {
            get { return (bool)GetValue(InvertImageProperty); }
            set { SetValue(InvertImageProperty, value); }
        }

        /// <summary>
        /// Image en base64 : la donner la place dans ImageData, que le rendu lit.
        /// </summary>
        public string Source
        {
            // Returns null whenever ImageData holds something other than a string.
            get { return ImageData as string; }
            // Writes through to ImageData, so bindings and change notifications on ImageData fire.
            set { ImageData = value; }
        }

        /// <summary>
        /// Defaults to Normal when nothing is set.
        /// </summary>
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(ValderelImageSize), typeof(ValderelImage), ValderelImageSize.Normal, BindingMode.OneWay);

        public ValderelImageSize Size
        {
            get { return (ValderelImageSize)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }
    }
}
