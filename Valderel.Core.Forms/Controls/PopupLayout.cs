/*
 * Hosts a main view and at most one popup view inside a single RelativeLayout, which it installs
 * as its real content. Each ShowPopup overload first dismisses any current popup, then stores and
 * adds the new one with position constraints. The presenter-based overload works out those
 * constraints from another view and passes them to the constraint overload.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
	public class PopupLayout : ContentView
	{
		View content;
		View popup;
		readonly RelativeLayout layout;

		public PopupLayout()
		{
			// The Content property below hides the inherited one, so base.Content must be used to
			// install the layout; the new Content only adds children into it.
			base.Content = layout = new RelativeLayout();
		}

		public View Content
		{
			get { return content; }
			set
			{
				if (content != null)
				{
					layout.Children.Remove(content);
				}

				content = value;
				// The bounds lambda is evaluated on each layout pass, so the main view keeps
				// matching this view's current Bounds.
				layout.Children.Add(content, () => Bounds);
			}
		}

		public bool IsPopupActive
		{
			get { return popup != null; }
		}

		public void ShowPopup(View popupView)
		{
			// Centres the popup using its requested size; for example, Width 400 and WidthRequest
			// 200 give x = (400 - 200) / 2 = 100.
			ShowPopup(popupView,
				xConstraint: Constraint.RelativeToParent(p => (Width - popup.WidthRequest) / 2),
				yConstraint: Constraint.RelativeToParent(p => (Height - popup.HeightRequest) / 2)
			);
		}

		public void ShowPopup(View popupView, Constraint xConstraint, Constraint yConstraint,
			Constraint widthConstraint = null, Constraint heightConstraint = null)
		{
			DismissPopup();
			popup = popupView;
			layout.Children.Add(popup, xConstraint, yConstraint, widthConstraint, heightConstraint);
			// Forces a layout so the new popup's constraints apply at once.
			layout.ForceLayout();
		}

		public void ShowPopup(View popupView, View presenter, PopupLocation location, float paddingX = 0, float paddingY = 0)
		{
			DismissPopup();
			popup = popupView;
			Constraint xConstraint = null, yConstraint = null;

			switch (location)
			{
				case PopupLocation.Bottom:
					// Centres the popup horizontally on the presenter; for example, presenter X 50
					// and Width 100 with popup WidthRequest 60 give x = 50 + 20 = 70.
					xConstraint = Constraint.RelativeToParent(parent => presenter.X + (presenter.Width - popup.WidthRequest) / 2);
					yConstraint = Constraint.RelativeToParent(parent => parent.Y + presenter.Y + presenter.Height + paddingY);
					break;

				case PopupLocation.Top:
					xConstraint = Constraint.RelativeToParent(parent => presenter.X + (presenter.Width - popup.WidthRequest) / 2);
					// Places the popup above the presenter's Y, shifted up by half its
					// HeightRequest and then by paddingY.
					yConstraint = Constraint.RelativeToParent(parent => parent.Y + presenter.Y - popup.HeightRequest / 2 - paddingY);
					break;
			}

			ShowPopup(popupView, xConstraint, yConstraint);
		}

		public void DismissPopup()
		{
			if (popup != null)
			{
				layout.Children.Remove(popup);
				popup = null;
			}
		}

		public enum PopupLocation
		{
			Top,
			Bottom
		}
	}
}
