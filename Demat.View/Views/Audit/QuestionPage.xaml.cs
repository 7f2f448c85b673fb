/*
 * Code-behind for an audit question page. Each constructor runs InitializeComponent, then hands
 * the audit to the QuestionViewModel found in BindingContext. The id constructor also moves the
 * view model to a given question. Two constructors replace the toolbar with a single home item.
 * The back button and that home item both run the view model's AccueilCommand, and tapping a list
 * answer makes it the only selected answer.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.View.Controls;
using Demat.ViewModel.ViewModels.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.ViewModel;
using Demat.View.Properties;

namespace Demat.View.Views.Audit
{
    public partial class QuestionPage : DematContentPage, IQuestionView
    {
        private IAudit Audit;

        /// <summary>
        /// Initialise la page
        /// </summary>
        public QuestionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialise la page avec l'audit
        /// </summary>
        /// <param name="audit">Information l'audit à gérer</param>       
        public QuestionPage(IAudit audit)
        {
            this.Audit = audit;
            InitializeComponent();

            // BindingContext is read only after InitializeComponent, so any context the markup
            // sets is already in place. If it is not a QuestionViewModel, the audit is silently
            // not passed on.
            QuestionViewModel vm = this.BindingContext as QuestionViewModel;
            if (vm != null) vm.Audit = audit;

            // Clearing first ensures the home item is the only toolbar entry.
            this.ToolbarItems.Clear();
            var item = new ToolbarItem
            {
                Text = AppResources.Accueil,
                Order = ToolbarItemOrder.Primary,
                Priority = 1,
                Icon = "home.png"
            };
            item.Clicked += OnBackMenuToolbarItemClicked;
            this.ToolbarItems.Add(item);
        }

        /// <summary>
        /// Initialise la page avec l'audit
        /// </summary>
        /// <param name="audit">Information l'audit à gérer</param>  
        public QuestionPage(IAudit audit, IPage page)
        {
            // Unlike the other audit constructors, this one adds no home item, so the toolbar
            // stays as the markup defines it.
            InitializeComponent();

            QuestionViewModel vm = this.BindingContext as QuestionViewModel;
            if (vm != null) vm.Audit = audit;

        }

        public QuestionPage(IAudit audit, int idQuestion)
        {
            InitializeComponent();

            QuestionViewModel vm = this.BindingContext as QuestionViewModel;
            if (vm != null)
            {
                vm.Audit = audit;
                // The audit is assigned before the question is chosen by its id.
                vm.SetCurrentQuestionByQuestion(idQuestion);
            }

            this.ToolbarItems.Clear();
            var item = new ToolbarItem
            {
                Text = AppResources.Accueil,
                Order = ToolbarItemOrder.Primary,
                Priority = 1,
                Icon = "home.png"
            };
            item.Clicked += OnBackMenuToolbarItemClicked;
            this.ToolbarItems.Add(item);
        }

        /// <summary>
        /// Lorsque le bouton retour est pressé, exécute la commande d'accueil
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            QuestionViewModel vm = this.BindingContext as QuestionViewModel;
            if (null != vm)
                vm.AccueilCommand.Execute(this);
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop the
            // page itself.
            return true;
        }

        /// <summary>
        /// La réponse touchée devient la réponse choisie de la question
        /// </summary>
        private void OnReponseSelectionnee(object sender, SelectedItemChangedEventArgs e)
        {
            QuestionViewModel vm = this.BindingContext as QuestionViewModel;
            // A cleared selection (null) or a non-IReponse item fails the pattern match, so the
            // previous answer is kept. Tapping an answer replaces the list with a single element.
            if (null != vm && e.SelectedItem is IReponse reponse)
                vm.SelectedAnswer = new List<IReponse> { reponse };
        }

        private void OnBackMenuToolbarItemClicked(object sender, EventArgs e)
        {
            // Unlike the back button, which passes the page, this passes null as the command
            // parameter.
            QuestionViewModel vm = this.BindingContext as QuestionViewModel;
            if (null != vm)
                vm.AccueilCommand.Execute(null);
        }
    }
}
