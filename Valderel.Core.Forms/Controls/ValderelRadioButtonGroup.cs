/*
 * Handlers are attached to each ValderelRadioButton as it joins the children and detached when it
 * is removed, so only current children take part. A checked button makes the group uncheck every
 * other radio-button child, and it leaves non-button children alone.
 */
using System;
using Xamarin.Forms;
using XLabs;
using Valderel.Core.Forms.Interfaces;

namespace Valderel.Core.Forms.Controls
{
	/// <summary>
	/// Keeps at most one ValderelRadioButton checked among its direct children and reports child
	/// focus as GotFocus.
	/// </summary>
	public class ValderelRadioButtonGroup: StackLayout, IFocusContainer
	{
        public event EventHandler<EventArgs> GotFocus;

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);

            ValderelRadioButton button;
            if ((button = child as ValderelRadioButton) != null)
            {
                button.CheckedChanged += OnCheckedChanged;
                button.Focused += OnFocused;
            }
        }

        /// <summary>
        /// Detaching stops a removed button from unchecking former siblings or raising GotFocus for
        /// this group.
        /// </summary>
        protected override void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            base.OnChildRemoved(child, oldLogicalIndex);

			ValderelRadioButton button;
            if ((button = child as ValderelRadioButton) != null)
            {
                button.CheckedChanged -= OnCheckedChanged;
                button.Focused -= OnFocused;
            }
        }

        private void OnFocused(object sender, FocusEventArgs e)
        {
            // Only gaining focus is forwarded; losing focus raises nothing.
            if (e.IsFocused && GotFocus != null)
            {
                GotFocus(this, EventArgs.Empty);
            }
        }

		private void OnCheckedChanged(object sender, EventArgs<bool> e)
		{
			// Uncheck notifications are ignored, so the Checked = false writes below cannot start
			// another round of unchecking.
			if (!e.Value)
			{
				return;
			}

			foreach (var child in Children)
			{
				if (child is ValderelRadioButton && child != sender)
				{
					((ValderelRadioButton)child).Checked = false;
				}
			}
		}
	}
}
