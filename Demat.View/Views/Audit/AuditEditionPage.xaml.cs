/*
 * Xamarin.Forms page for editing an audit, whose view model comes from the binding context the
 * XAML sets up. The audit constructor passes its audit to that view model. When the picker
 * selection changes, the page rebuilds the view model's parameter list from the JSON in the
 * selected questionnaire item's parameters. A first entry of type "ws" switches to search mode
 * with a placeholder and URL. Otherwise one empty parameter is added per entry, and the list is
 * then shown and sized to its rows. A null reference during that rebuild, or the hardware back
 * button, runs the view model's back command.
 */
using Demat.ViewModel.ViewModels.Audit;
using Demat.ViewModel.Objects;
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.ViewModel;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Demat.View.Views.Audit
{
    /// <summary>
    /// Defines a page for audit edition
    /// </summary>
    [Navigation(NavigationType.Root)]
    public partial class AuditEditionPage : Controls.DematContentPage, IAuditEditionView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Demat.View.Views.Audit.AuditEditionPage"/> class.
        /// </summary>
        public AuditEditionPage()
        {
            // Leaves the view model's audit untouched.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Demat.View.Views.Audit.AuditEditionPage"/> class.
        /// </summary>
        /// <param name="audit"> audit.</param>
        public AuditEditionPage(IAudit audit)
        {
            InitializeComponent();

            // The view model only exists after InitializeComponent has applied the XAML; if the
            // binding context is absent or of another type, the audit is not stored.
            AuditEditionViewModel viewModel = this.BindingContext as AuditEditionViewModel;
            if (viewModel != null)
            {
                viewModel.Audit = audit;
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Reads the view model's QuestionnaireItem as it stands when the event fires and replaces
        /// any parameters from an earlier selection.
        /// </summary>
        public void myPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                AuditEditionViewModel mViewModel = this.BindingContext as AuditEditionViewModel;
                if (mViewModel != null)
                {
                    if (mViewModel != null)
                    {
                        if (mViewModel.ListeParameters != null)
                        {
                            mViewModel.ListeParameters.Clear();
                        }
                        if (mViewModel.QuestionnaireItem != null)
                        {
                            if (mViewModel.QuestionnaireItem.Parametres != null)
                            {
                                // A missing "entrees" key makes the indexer below return null, so
                                // HasValues throws a NullReferenceException, which the catch
                                // handles.
                                var mCriteria = Newtonsoft.Json.Linq.JObject.Parse(mViewModel.QuestionnaireItem.Parametres);
                                if (mCriteria != null)
                                {
                                    
                                    // Only the first entry's type picks the mode, so a list whose
                                    // first entry is "ws" is treated as a single web search input.
                                    if (mCriteria["entrees"].HasValues && (string)mCriteria["entrees"][0]["type"] == "ws")
                                    {
                                        mViewModel.IsSearchMode = true;
                                        mViewModel.PlaceHolder = (string) mCriteria["entrees"][0]["placeholder"];
                                        mViewModel.UrlSelected = (string) mCriteria["entrees"][0]["url"];
                                    }
                                    else
                                    {
                                        mViewModel.IsSearchMode = false;
                                        // Each entry becomes a Parameter with an empty Value, so
                                        // two entries give two input rows. A null ListeParameters
                                        // throws here and ends in the catch.
                                        var mList = mCriteria["entrees"].ToObject<List<Newtonsoft.Json.Linq.JObject>>();
                                        foreach (Newtonsoft.Json.Linq.JObject jobject in mList)
                                        {
                                            mViewModel.ListeParameters.Add(new Parameter(){Nom = (string)jobject["nom"], Value = "", PlaceHolder = (string)jobject["placeholder"]});
                                        }
                                    }
                                }
                            }
                        }

                        ParamList.IsVisible = true;
                        if (mViewModel.ListeParameters != null)
                        {
                            // The list is sized to fit every row without scrolling: 3 parameters
                            // at a row height of 40 gives 120.
                            ParamList.HeightRequest = (double)(ParamList.RowHeight * mViewModel.ListeParameters.Count);
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {
                // Any null reference in the rebuild leaves the page through BackCommand rather
                // than showing a half-built parameter list.
                Demat.ViewModel.ViewModels.Audit.AuditEditionViewModel mViewModelError = this.BindingContext as Demat.ViewModel.ViewModels.Audit.AuditEditionViewModel;
                if(mViewModelError != null)
                {
                    mViewModelError.BackCommand.Execute(this);
                }
            }
        }

        #endregion

        #region Methods Overrides

        /// <summary>
        /// Defines a method that is called when the buttonBack is pressed.
        /// </summary>
        /// <returns>A value indicating if the event has been handler.</returns>
        protected override bool OnBackButtonPressed()
        {
            AuditEditionViewModel mViewModelError = this.BindingContext as Demat.ViewModel.ViewModels.Audit.AuditEditionViewModel;
            if (mViewModelError != null)
            {
                mViewModelError.BackCommand.Execute(this);
            }
            // Returning true marks the press as handled, so the platform's default pop does not
            // run and BackCommand alone decides navigation.
            return true;
        }

        #endregion
    }
}
