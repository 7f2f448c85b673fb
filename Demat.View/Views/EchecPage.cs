/*
 * Builds a page titled Echec. With both example and id empty, it borrows the Content of a
 * parameterless EchecPage; otherwise it passes the parameters on to OpenAllMethods.
 */
using System;

using Xamarin.Forms;

using Plugin.Connectivity;

namespace Demat.View.Views
{
	public partial class EchecPage : ContentPage
    {
        public EchecPage(Type typePageOrigine, string example = "", string id = "")
        {
            Title = "Echec";

            if (string.IsNullOrEmpty(example) && string.IsNullOrEmpty(id))
            {
                var newEchecPage = new EchecPage();
                Content = newEchecPage.Content;
                return;
            }

            var params_= example;
            // A single-part example gets ",null" appended, so "abc" becomes "abc,null"; example
            // must be non-null whenever id is set.
            if (example.Split(',').Length <= 1)
            {
                params_ = example + ",null";
            }

            OpenAllMethods(typePageOrigine, params_, id);
        }
    }
}
