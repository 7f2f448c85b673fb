/*
 * Turns a collection of MoreButtonCommand entries into one image button that opens an action
 * sheet. The constructor creates the collection and subscribes to its changes, and each added
 * entry's CanExecuteChanged is hooked so that any state change recomputes the button's visibility.
 * The button is visible only while at least one entry can execute. On click, the executable
 * entries are split into one destructive choice and the rest, shown on the parent page, and the
 * picked text is mapped back to its entry and run.
 */
using Valderel.Core.Forms.Properties;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Child elements declared inside this control in XAML are added to Commands.
    /// </summary>
    [ContentProperty("Commands")]
    public class ValderelMoreButton : ValderelTransparentButton
    {
        public static readonly BindableProperty CommandsProperty = BindableProperty.Create("Commands", typeof(ObservableCollection<MoreButtonCommand>), typeof(ValderelMoreButton), null, defaultBindingMode: BindingMode.OneWay);
        
        public ObservableCollection<MoreButtonCommand> Commands
        {
            get { return (ObservableCollection<MoreButtonCommand>)GetValue(CommandsProperty); }
            set { SetValue(CommandsProperty, value); }
        }

        public ValderelMoreButton()
        {
            this.Image = "more.png";
            Clicked += OnClicked;

            Commands = new ObservableCollection<MoreButtonCommand>();
            Commands.CollectionChanged += OnCommandsCollectionChanged;
            // The collection is still empty here, so no entry can execute and the button starts
            // hidden.
            UpdateState();            
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Copies the button's binding context to each entry present at this moment, so
            // bindings on their Command property resolve against the same source as the button.
            foreach (var c in Commands)
            {
                c.BindingContext = BindingContext;
            }
        }

        private void OnCommandsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed entries are unhooked first, so an entry dropped from the list no longer
            // triggers visibility updates.
            if (e.OldItems != null)
            {
                foreach (MoreButtonCommand c in e.OldItems) 
                {                   
                    c.CanExecuteChanged -= OnCommandCanExecuteChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (MoreButtonCommand c in e.NewItems) 
                {                    
                    c.CanExecuteChanged += OnCommandCanExecuteChanged;
                }
            }

            UpdateState();
        }

        private void UpdateState()
        {
            bool isVisible = false;
           
            if (Commands != null)
            {
                foreach (var c in Commands)
                {
                    if (c.CanExecute())
                    {
                        isVisible = true;
                        break;
                    }                    
                }
            }

            IsVisible = isVisible;
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateState();
        }

        private async void OnClicked(object sender, EventArgs e)
        {
            Page p = ((Element)Parent).GetParent<Page>();

            ObservableCollection<MoreButtonCommand> l = Commands;
            var commands = (from c in l where c.CanExecute() select c).ToList();
            // Only the first executable destructive entry fills the destructive slot; any further
            // destructive entries appear in neither the destructive slot nor the regular list.
            var destructiveCommand = (from c in commands where c.IsDestructive select c).FirstOrDefault();
            var commandsNames = (from c in commands where !c.IsDestructive select c.Text).ToArray();

            // Passing null as the cancel text shows no cancel button; the result is the text of
            // the tapped button, or null or empty when the sheet is dismissed.
            var selectedCommandText = await p.DisplayActionSheet(FormsResources.MoreCommands, null, destructiveCommand?.Text, commandsNames);

            if (!string.IsNullOrWhiteSpace(selectedCommandText))
            {
                // Entries are matched by text, so Single throws if two executable entries share
                // the same text.
                var selectedCommand = (from c in commands where c.Text == selectedCommandText select c).Single();
                selectedCommand.Execute();
            }            
        }
    }
}
