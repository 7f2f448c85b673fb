/*
 * Builds a vertical stack of ExpandableElement sections, one per PageAffichee in Items. Each
 * section gets its page's caption, comment, action plan, question list and missing-plan warning
 * flag, plus the shared Audit. Only a change to Items triggers a rebuild; setting Audit alone does
 * not. Audit must therefore be set before Items, or PopulateList must be called again, for any
 * section to appear.
 */
using System;
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.View.Views;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Utils;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public class ExpandableGrid : StackLayout
    {
        public static readonly BindableProperty AuditProperty =
            BindableProperty.Create("Audit", typeof(IAudit), typeof(ExpandableGrid),null, BindingMode.Default, null, null);

        public IAudit Audit
        {
            get { return (IAudit)GetValue(AuditProperty); }
            set { SetValue(AuditProperty, value); }

        }

        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create("Items", typeof(IList<PageAffichee>), typeof(ExpandableGrid), null, BindingMode.Default,
            null, OnItemsSourceChanged);

        public IList<PageAffichee> Items
        {
            get { return (IList<PageAffichee>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        readonly Xamarin.Forms.ImageSource _arrowRight = Xamarin.Forms.ImageSource.FromFile("caret_right.png");
        readonly Xamarin.Forms.ImageSource _arrowDown = Xamarin.Forms.ImageSource.FromFile("caret_down.png");

        static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
			((ExpandableGrid)bindable).PopulateList();
        }

        /// <summary>
        /// Being public, it can be re-run directly, for example after Audit is assigned later than
        /// Items.
        /// </summary>
        public void PopulateList()
        {
            try
            {
                // The negative spacing overlaps each section with its neighbour by 3 units.
                this.Spacing = -3;

                this.Children.Clear();

                // Both values are required; if either is null, the control stays empty after the
                // clear.
                if (Items != null && Audit != null)
                {
                    foreach (PageAffichee page in Items)
                    {
                        if (this.Children != null)
                        {
                            // HideBackground comes from the audit rather than the page, so all
                            // sections share the same setting.
                            this.Children.Add(new ExpandableElement
                                              { 
                                                Commentaire = page.CommentairePage, 
                                                PlanAction = page.PlanAction,
                                                Items = page.ListeQuestion, 
                                                Caption = page.LibellePage, 
                                                Audit = Audit, 
                                                HasWarning = page.IsPlanActionManquant,
                                                HideBackground = Audit.HideBackgroundRecap
                                              });
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {}
            catch (ObjectDisposedException)
            {}
        }
    }
}
