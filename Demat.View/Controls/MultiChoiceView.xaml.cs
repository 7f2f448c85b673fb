/*
 * Builds a vertical stack of buttons, one per entry in Choices, and writes the tapped entry back
 * through SelectedChoice. The buttons are rebuilt only when Choices itself is replaced, because
 * the rebuild runs in the property-changed callback. Adding to or removing from the existing list
 * leaves the buttons as they were.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public class MultiChoiceView : StackLayout
    {
        /// <summary>
        /// Changing Choices rebuilds every button; a null list leaves the view empty.
        /// </summary>
        public static readonly BindableProperty ChoicesProperty = BindableProperty.Create(
            propertyName: "Choices",
            returnType: typeof(List<IReponse>),
            declaringType: typeof(MultiChoiceView),
            defaultValue: null,
            defaultBindingMode: BindingMode.Default,
            propertyChanged: OnItemsSourceChanged);

        public List<IReponse> Choices
        {
            get => (List<IReponse>)GetValue(ChoicesProperty);
            set => SetValue(ChoicesProperty, value);
        }

        /// <summary>
        /// TwoWay by default, so a tap updates the bound source property without the binding naming
        /// a mode.
        /// </summary>
        public static readonly BindableProperty SelectedChoiceProperty = BindableProperty.Create(
            propertyName: "SelectedChoice",
            returnType: typeof(IReponse),
            declaringType: typeof(MultiChoiceView),
            defaultBindingMode: BindingMode.TwoWay,
            defaultValue: null);

        public IReponse SelectedChoice
        {
            get => (IReponse)GetValue(SelectedChoiceProperty);
            set => SetValue(SelectedChoiceProperty, value);
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var multiChoiceView = (MultiChoiceView)bindable;
            multiChoiceView.PopulateMultiChoiceView();
        }

        /// <summary>
        /// One button per choice, labelled with its Intitule; a tap makes it the SelectedChoice.
        /// </summary>
        private void PopulateMultiChoiceView()
        {
            Children.Clear();

            if (Choices == null)
                return;

            foreach (var choice in Choices)
            {
                // Each lambda captures its own iteration's choice, so every button selects the
                // entry whose Intitule it shows. Nothing here changes a button's look once it is
                // chosen.
                var selectedButton = new DematSelectedButton { Text = choice.Intitule, Command = new Command(() => SelectedChoice = choice) };
                Children.Add(selectedButton);
            }
        }
    }
}
