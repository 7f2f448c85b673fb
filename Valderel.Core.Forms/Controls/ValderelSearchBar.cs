/*
 * Search bar that signals when its text becomes empty by executing ClearCommand and raising Clear.
 * It also carries settings for keyboard, icon color and cancel-button visibility. On Android its
 * height request is set to 40.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
	public class ValderelSearchBar : SearchBar
	{
		/// <summary>
		/// Defaults to visible; neither this nor IconColor is bindable, so both must be set
		/// directly rather than bound.
		/// </summary>
		bool _cancelButtonIsVisible = true;
		public static readonly BindableProperty ClearCommandProperty =
      BindableProperty.Create ("ClearCommand", typeof (ICommand), typeof (ValderelSearchBar),  null);

		public ICommand ClearCommand
		{
			get { return (ICommand) GetValue (ClearCommandProperty); }
			set { SetValue (ClearCommandProperty, value); }
		}

		public event EventHandler<EventArgs> Clear;

		public static readonly BindableProperty KeyboardTypeProperty =
			BindableProperty.Create ("Keyboard", typeof (Keyboard), typeof (ValderelSearchBar), Keyboard.Default);

		public Keyboard KeyboardType
		{
			get{ return (Keyboard)GetValue (KeyboardTypeProperty); }
			set {SetValue (KeyboardTypeProperty, value); }
		}

		Color _iconColor;

		public Color IconColor
		{
			get { return _iconColor; }
			set { _iconColor = value; }
		}

		public bool CancelButtonIsVisible
		{
			get { return _cancelButtonIsVisible; }
			set { _cancelButtonIsVisible = value; }
		}

		public ValderelSearchBar()
		{
			if (Device.RuntimePlatform == Device.Android)
				this.HeightRequest = 40;

			// Runs on every text change but acts only when the text is null or empty, such as
			// after the user clears it; the command gets a null parameter and runs before the
			// event.
			this.TextChanged += (s, e) => { 
				if (string.IsNullOrEmpty(this.Text))
				{
					if (ClearCommand!= null)
						ClearCommand.Execute(null);

					if (Clear != null)
						Clear(this, EventArgs.Empty);
				}
			};
		}
	}
}
