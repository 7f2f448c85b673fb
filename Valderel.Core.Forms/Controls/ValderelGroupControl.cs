/*
 * Builds a titled group box: ValderelGroupControl supplies a bindable HeaderText and applies
 * ValderelGroupTemplate, a two-row Grid whose top label shows that text and whose bottom row
 * presents the control's Content.
 */
using System;

using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelGroupControl : ContentView
    {
        /// <summary>
        /// Defaults to null, which leaves the header label empty.
        /// </summary>
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(String), typeof(ValderelGroupControl), default(string));
        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public ValderelGroupControl()
        {
            // Every instance renders through ValderelGroupTemplate: a header row above its
            // Content.
            this.ControlTemplate = new ControlTemplate(typeof(ValderelGroupTemplate));
        }        
    }

    public class ValderelGroupTemplate : Grid
    {
        public ValderelGroupTemplate()
        {
            // Both rows are Auto, so the grid is only as tall as the header plus the content.
            this.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            this.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Throws if the application resources have no "ValderelSubtitleStyle" when the
            // template is built.
            var headerLabel = new Label { Style = (Style)Application.Current.Resources["ValderelSubtitleStyle"] };
            // TemplateBinding resolves against the templated ValderelGroupControl, so the label
            // follows later HeaderText changes.
            headerLabel.SetBinding(Label.TextProperty, new TemplateBinding("HeaderText"));
            this.Children.Add(headerLabel, 0, 0);

            this.Children.Add(new ContentPresenter(), 0, 1);
        }
    }
}
