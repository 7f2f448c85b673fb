/*
 * Attaches to an Entry and reacts to each text change. When text grows, it inserts the mask's
 * literal characters (any character other than 'X') as typing reaches them. It caps MaxLength once
 * the text fills the mask and always shows the mask as the placeholder.
 */
using Xamarin.Forms;

namespace Demat.View.Controls {
	public class MaskedBehavior : Behavior<Entry> { 
		string _mask = "";
		public string Mask {
			get { 
				return _mask; 
			}
			set {
				_mask = value;
			}
		}

		protected override void OnAttachedTo (Entry entry)
		{
			entry.TextChanged += OnEntryTextChanged;           
			base.OnAttachedTo (entry);
		}

		protected override void OnDetachingFrom (Entry entry)
		{
			entry.TextChanged -= OnEntryTextChanged;
			base.OnDetachingFrom (entry);
		}

		void OnEntryTextChanged (object sender, TextChangedEventArgs args)
		{			
			var entry = sender as Entry;
			var text = entry.Text;

			// MaxLength is set only when the text reaches the mask's length. For example, mask
			// "XX/XX" fixes it at 5.
			if (!string.IsNullOrWhiteSpace (Mask) && !string.IsNullOrEmpty (text) && text.Length == _mask.Length) {
				entry.MaxLength = _mask.Length;
			}
			if (!string.IsNullOrEmpty(args.NewTextValue)) {
				// Only edits that keep or grow the length insert literals, so deletions pass
				// through unchanged.
				if ((null == args.OldTextValue || args.OldTextValue.Length <= args.NewTextValue.Length)) {
					for (int i = Mask.Length; i >= text.Length ; i--) {
						if (Mask[text.Length-1] !=
                            'X')
						{
                            // With mask "XX/XX", typing "123" gives Length 3, and Mask[2] is '/'.
                            // The '/' is inserted before the last character, giving "12/3".
                            text = text.Insert(text.Length - 1, Mask[text.Length - 1].ToString());
						}
					}
				}
			}

			entry.Text = text;
			entry.Placeholder = Mask;
		}
	}
}
