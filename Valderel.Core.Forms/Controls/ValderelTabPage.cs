/*
 * Describes one tab as a bindable element holding a caption, a command for selection and the view
 * to show, so each can be set by binding or styles.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Lets XAML place a child view directly inside the tab element and have it assigned to
    /// Content.
    /// </summary>
    [ContentProperty("Content")]
    public class ValderelTabPage : Element
    {
        /// <summary>
        /// No default value is given, so Text starts as null until set.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create (propertyName: "Text", returnType: typeof(string),
                declaringType: typeof(ValderelTabPage));

        public string Text {
            get { return (string)GetValue (TextProperty); }
            set { SetValue (TextProperty, value); }
        }

        public static readonly BindableProperty SelectedCommandProperty =
            BindableProperty.Create (propertyName: "SelectedCommand", returnType: typeof(ICommand),
                declaringType: typeof(ValderelTabPage));

        public ICommand SelectedCommand {
            get { return (ICommand)GetValue (SelectedCommandProperty); }
            set { SetValue (SelectedCommandProperty, value); }
        }

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create (propertyName: "Content", returnType: typeof(View),
                declaringType: typeof(ValderelTabPage));

        public View Content {
            get { return (View)GetValue (ContentProperty); }
            set { SetValue (ContentProperty, value); }
        }

        /// <summary>
        /// Plain and internal, so only code in this assembly can attach or read this tab's button.
        /// </summary>
        internal Button Button { get; set; }
    }
}
