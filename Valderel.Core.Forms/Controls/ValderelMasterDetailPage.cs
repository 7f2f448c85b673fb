/*
 * Hides the master pane whenever the detail page is replaced, and answers an unhandled back press
 * with a yes/no question, calling the navigation service's Close only on Yes.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Valderel.Core.Navigation;
using Valderel.Core.Forms.Properties;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelMasterDetailPage : MasterDetailPage
    {
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "Detail")
            {
                IsPresented = false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // When the base page handles the press, that result is returned unchanged and no
            // question is asked.
            bool isCancel = base.OnBackButtonPressed();

            if(isCancel)
            {
                return isCancel;
            }

            // The question runs asynchronously after this method returns.
            Device.BeginInvokeOnMainThread(async () =>
            {
                QuestionResult answer = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, FormsResources.ConfirmationFermeture, null);

                if(answer == QuestionResult.Yes)
                {
                    NavigationService.Instance.Close();
                }
            });

            // Returning true consumes the press even before the user answers, so declining just
            // leaves the page open.
            return true;
        }
    }
}
