/*
 * Right-aligned numeric entry that keeps a bindable, two-way NumericText in step with its Text.
 * Typed Text is copied into NumericText only when focus leaves or editing completes. Any change to
 * NumericText is written back into Text through the property-changed callback.
 */
using System;
using Xamarin.Forms;
using Valderel.Core.Utils;
using System.Globalization;

namespace Valderel.Core.Forms.Controls
{
	public class ValderelNumericEntry: ValderelEntry
	{
		public static readonly BindableProperty NumericTextProperty = BindableProperty.Create("NumericText", typeof(string), typeof(ValderelNumericEntry), "", BindingMode.TwoWay, null, OnNumericTextChanged);

		public string NumericText
		{
			get { return (string)GetValue(ValderelNumericEntry.NumericTextProperty); }
			set { SetValue(ValderelNumericEntry.NumericTextProperty, value); }
		}
		public bool Integer { get; set; }

		public ValderelNumericEntry()
		{
			HorizontalTextAlignment = TextAlignment.End;
			Keyboard = Keyboard.Numeric;

			Unfocused += OnUnfocused;
			Completed += OnCompleted;
		}

        private void OnUnfocused(object sender, FocusEventArgs e)
        {
            UpdateNumericText();
        }

		private void OnCompleted(object sender, EventArgs e)
		{
			UpdateNumericText();
		}

		private void UpdateNumericText()
		{
			var text = Text;

			if (!string.IsNullOrWhiteSpace(text) && NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == ",")
			{
				// Under a culture whose decimal separator is a comma, typed dots become commas, so
				// "3.5" is stored as "3,5".
				text = text.Replace('.', ',');
			}

			// Only a differing value is written, so leaving an unchanged entry makes no write to
			// NumericText.
			if (!StringUtils.Equals(text, NumericText))
			{
				NumericText = text;
			}
		}

		private static void OnNumericTextChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((ValderelNumericEntry)bindable).OnNumericTextChanged();
		}

		private void OnNumericTextChanged()
		{
			Text = NumericText;
		}
	}
}
