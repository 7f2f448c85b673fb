/*
 * Editor-based picker that shows the selected IDisplayableItem as a sequence of styled text
 * pieces. OnClick asks MessageService for a choice and stores any non-null result in SelectedItem.
 * The choice comes from Items when that list is set and from ItemProvider otherwise. Each
 * SelectedItem change rebuilds FormattedText from the item's texts and colours according to
 * ItemDisplayType, then invalidates measure so the new text can be laid out. PickerTextElement
 * holds one piece: its text, two colours and a line-break flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Valderel.Core.Collections;
using Valderel.Core.Navigation;

namespace Valderel.Core.Forms.Controls
{
	public class ValderelPopupPicker : Editor
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(IDisplayableItem), typeof(ValderelPopupPicker), null, BindingMode.TwoWay, null, OnSelectedItemChanged);

        public IDisplayableItem SelectedItem
        {
            get { return (IDisplayableItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

		/// <summary>
		/// Internal output of OnSelectedItemChanged: the pieces that make up the shown text.
		/// </summary>
		internal static readonly BindableProperty FormattedTextProperty = BindableProperty.Create<ValderelPopupPicker, PickerTextElement[]>(p => p.FormattedText, null);

		internal PickerTextElement[] FormattedText
		{
			get { return (PickerTextElement[])GetValue(FormattedTextProperty); }
			set { SetValue(FormattedTextProperty, value); }
		}

		public static readonly BindableProperty ItemsProperty = BindableProperty.Create<ValderelPopupPicker, IList<IDisplayableItem>>(p => p.Items, null);

		public IDisplayableItemProvider ItemProvider
		{
			get { return (IDisplayableItemProvider)GetValue(ItemProviderProperty); }
			set { SetValue(ItemProviderProperty, value); }
		}

		public static readonly BindableProperty ItemProviderProperty = BindableProperty.Create<ValderelPopupPicker, IDisplayableItemProvider>(p => p.ItemProvider, null);

		public IList<IDisplayableItem> Items
        {
            get { return (IList<IDisplayableItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Passed through to the selection popup together with the items; this control never
        /// inspects it.
        /// </summary>
        public static readonly BindableProperty NullItemProperty = BindableProperty.Create<ValderelPopupPicker, IDisplayableItem>(p => p.NullItem, null);

        public IDisplayableItem NullItem
        {
            get { return (IDisplayableItem)GetValue(NullItemProperty); }
            set { SetValue(NullItemProperty, value); }
        }

		public static readonly BindableProperty ItemDisplayTypeProperty = BindableProperty.Create<ValderelPopupPicker, DisplayType>(p => p.ItemDisplayType, DisplayType.Text1Text2);

		public DisplayType ItemDisplayType
		{
			get { return (DisplayType)GetValue(ItemDisplayTypeProperty); }
			set { SetValue(ItemDisplayTypeProperty, value); }
		}

		public static readonly BindableProperty PopupItemDisplayTypeProperty = BindableProperty.Create<ValderelPopupPicker, DisplayType>(p => p.PopupItemDisplayType, DisplayType.Text1CaptionText2);

		public DisplayType PopupItemDisplayType
		{
			get { return (DisplayType)GetValue(PopupItemDisplayTypeProperty); }
			set { SetValue(PopupItemDisplayTypeProperty, value); }
		}

		public static readonly BindableProperty PopupCaptionProperty = BindableProperty.Create<ValderelPopupPicker, string>(p => p.PopupCaption, null);

		public string PopupCaption
		{
			get { return (string)GetValue(PopupCaptionProperty); }
			set { SetValue(PopupCaptionProperty, value); }
		}

		public ValderelPopupPicker()
        {
        }

		/// <summary>
		/// Items takes precedence, and ItemProvider is used only while Items is null.
		/// </summary>
		public async void OnClick()
		{
			IDisplayableItem result = null;

			if (Items != null)
			{
				result = await MessageService.Instance.SelectItemAsync(PopupCaption, Items, NullItem, PopupItemDisplayType);
            }
			else
			{
				result = await MessageService.Instance.SelectItemAsync(PopupCaption, ItemProvider, NullItem, PopupItemDisplayType);
            }

			// A null result leaves SelectedItem unchanged, so this path never clears the
			// selection.
			if (result != null)
			{
				SelectedItem = result;
			}
		}

		private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((ValderelPopupPicker)bindable).OnSelectedItemChanged((IDisplayableItem)oldValue, (IDisplayableItem)newValue);
		}

		private void OnSelectedItemChanged(IDisplayableItem oldItem, IDisplayableItem newItem)
		{
			var elements = new List<PickerTextElement>();

			// A null new item skips the switch, and the empty array then blanks the shown text.
			if (newItem != null)
			{
				switch (ItemDisplayType)
				{
					case DisplayType.Text1:
						elements.Add(new PickerTextElement(newItem.Text1));
						break;
					case DisplayType.Text1Color:
						elements.Add(new PickerTextElement(newItem.Text1, false, GetBackColor(newItem), GetForeColor(newItem)));
						break;
					case DisplayType.Text2:
						elements.Add(new PickerTextElement(newItem.Text2));
						break;
					case DisplayType.Text2Color:
						elements.Add(new PickerTextElement(newItem.Text2, false, GetBackColor(newItem), GetForeColor(newItem)));
						break;
					// Example: Text1 "A" and Text2 "B" give "A : B". With Text2 empty the result
					// is just "A", and with both null the concatenation gives "".
					case DisplayType.Text1Text2:
						string text = null;
						if (!string.IsNullOrEmpty(newItem.Text1) && !string.IsNullOrEmpty(newItem.Text2))
                        {
							text = newItem.Text1 + " : " + newItem.Text2;
                        }
						else
                        {
							text = newItem.Text1 + newItem.Text2;
						}
							
						elements.Add(new PickerTextElement(text));
						break;
					case DisplayType.Text1Color_Text2:
						elements.Add(new PickerTextElement(newItem.Text1, false, GetBackColor(newItem), GetForeColor(newItem)));
						// The " : " separator is added only when BackColor is 0, ForeColor is
						// nonzero and Text1 is non-empty. Example: BackColor 0, ForeColor 5, Text1
						// "A" and Text2 "B" give the pieces "A" and " : B".
						elements.Add(new PickerTextElement((newItem.BackColor == 0 && newItem.ForeColor != 0 && !string.IsNullOrEmpty(newItem.Text1) ? " : " : "") + newItem.Text2));
						break;
					// Text1 gets the LineBreak flag and Text2 does not.
					case DisplayType.Text1CaptionText2:
						elements.Add(new PickerTextElement(newItem.Text1, true));
						elements.Add(new PickerTextElement(newItem.Text2));
						break;
					case DisplayType.Text1CaptionText2Color:
						elements.Add(new PickerTextElement(newItem.Text1, true, GetBackColor(newItem), GetForeColor(newItem)));
						elements.Add(new PickerTextElement(newItem.Text2));
						break;
					// All three pieces carry the LineBreak flag, and only the middle Text2 piece
					// takes the item's colours.
					case DisplayType.Text1CaptionColor_Text2Caption:
						elements.Add(new PickerTextElement(newItem.Text1, true));
						elements.Add(new PickerTextElement(newItem.Text2, true, GetBackColor(newItem), GetForeColor(newItem)));
						elements.Add(new PickerTextElement(newItem.Text3, true));
						break;
				}
			}

			FormattedText = elements.ToArray();
			InvalidateMeasure();
		}

		/// <summary>
		/// An item with non-empty Text1 and both colours 0 gets a default pair: this constant as
		/// background and the one in GetForeColor as foreground. Otherwise the item's own value is
		/// returned, even when it is 0. Example: BackColor 0 with ForeColor 5 returns 0 and 5 as
		/// given. Both constants exceed int.MaxValue, so unchecked lets them cast to negative ints.
		/// </summary>
		private int GetBackColor(IDisplayableItem item)
		{
			return !string.IsNullOrEmpty(item.Text1) && item.BackColor == 0 && item.ForeColor == 0 ? unchecked((int)0xFFC0C0C0) : item.BackColor;
		}

		private int GetForeColor(IDisplayableItem item)
		{
		    return !string.IsNullOrEmpty(item.Text1) && item.BackColor == 0 && item.ForeColor == 0 ? unchecked((int)0xFF000000) : item.ForeColor;
		}

		/// <summary>
		/// Immutable: the setters are private and every value comes from the constructor, where the
		/// colours default to 0 and LineBreak to false.
		/// </summary>
		internal class PickerTextElement
		{
			public string Text { get; private set; }
			public int BackColor { get; private set; }
			public int ForeColor { get; private set; }
			public bool LineBreak { get; private set; }

			public PickerTextElement(string text, bool lineBreak = false, int backColor = 0, int foreColor = 0)
			{
				Text = text;
				LineBreak = lineBreak;
                BackColor = backColor;
                ForeColor = foreColor;
			}
		}
	}
}
