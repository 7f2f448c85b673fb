/*
 * Turns a bound PropertyList into a vertical stack of labels and views, rebuilding every child
 * whenever the PropertyList property changes. Each visible property is handled according to the
 * PropertyListItemType on its class attribute. Text values gather as spans in a pending
 * FormattedString, which AddLabel flushes into a Label. Images, HTML and data arrays flush any
 * pending text first, then add their own views. A rebuild runs under an async lock and between
 * BeginUpdate and EndUpdate, so adding children does not invalidate the layout each time; a single
 * measure and layout runs once the counter returns to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Valderel.Core.Arrays;
using Valderel.Core.Async;
using Valderel.Core.Collections;
using Valderel.Core.Forms.Behaviors;
using Valderel.Core.Navigation;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
	public class ValderelPropertyListView : StackLayout
	{
		/// <summary>
		/// Colour used for the key span that heads a property.
		/// </summary>
		private Color HeaderColor { get; } = Color.FromHex("#7F7F7F");
		private AsyncLock UpdateLock { get; } = new AsyncLock();
		/// <summary>
		/// Set while one link tap is animating and navigating, so other taps in that time are
		/// ignored.
		/// </summary>
		private bool InOnItemTapped { get; set; }

		public ValderelPropertyListView()
		{
			Spacing = 0;
		}

		public static readonly BindableProperty PropertyListProperty =
			BindableProperty.Create(nameof(PropertyList), typeof(PropertyList), typeof(ValderelPropertyListView), null, BindingMode.OneWay, null, OnPropertyListChanged);

		public PropertyList PropertyList
		{
			get { return (PropertyList)GetValue(PropertyListProperty); }
			set { SetValue(PropertyListProperty, value); }
		}

		public string Title { get; set; }


		private static void OnPropertyListChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((ValderelPropertyListView)bindable).OnPropertyListChanged((PropertyList)newValue);
		}

		private async void OnPropertyListChanged(PropertyList newList)
		{
			// Serialises rebuilds: a second list change waits until the first has finished
			// clearing and re-adding children.
			using (await UpdateLock.LockAsync())
			{ 
				BeginUpdate();
				try
				{
					Children.Clear();
					BindingContext = newList;

					// Pending text passed by ref through the helpers; null means nothing is
					// waiting to be flushed.
					FormattedString label = null;

					// A null list yields no properties, so the view is simply cleared.
					var properties = ((IEnumerable<Property>)newList ?? Enumerable.Empty<Property>()).Where(p => p.IsVisible);

					foreach (Property property in properties)
					{
						// Reads the attribute from the runtime type, including inherited ones;
						// with no attribute, PropertyType is null and the default case handles the
						// property.
						PropertyListItemAttribute attr =
							property.GetType().GetTypeInfo().GetCustomAttributes<PropertyListItemAttribute>(true).FirstOrDefault();
						switch (attr?.PropertyType)
						{
							case PropertyListItemType.StringList:
							case PropertyListItemType.LinkedDataKey:
							// String lists are not flushed here, so text from the next property
							// can join the same Label.
							AddStrings(property, ref label, !property.IsContinuation, property.GetValue<IEnumerable<String>>());
								break;

							case PropertyListItemType.DataArray:
								AddStringsFromDataArray(property, ref label, !property.IsContinuation, property.GetValue<DataArray>());
								break;

							case PropertyListItemType.ValderelImage:
								AddView(property, ref label, !property.IsContinuation, new ValderelImage { Source = property.GetValue<string>() });
								break;

							case PropertyListItemType.ValderelLargeImage:
								AddView(property, ref label, !property.IsContinuation, new ValderelImage { Size = ValderelImageSize.Large , Source = property.GetValue<string>() });
								break;

							case PropertyListItemType.HtmlText:
								AddView(property, ref label, !property.IsContinuation, new ValderelHtmlView { Html = property.GetValue<string>() });
								break;

							// Formats the parsed date minus the current UTC time, so later dates
							// give a positive span.
							case PropertyListItemType.RelativeDate:
								AddSpan(ref label, new Span
								{
									Text = (DateTime.Parse(property.GetValue<string>()) - DateTime.UtcNow).FormatRelativeDate()
								}, !property.IsContinuation);

								AddLabel(ref label);
								break;

							case PropertyListItemType.Date:
								AddSpan(ref label, new Span
								{
									Text = DateTime.Parse(property.GetValue<string>()).FormatDate()
								}, !property.IsContinuation);

								AddLabel(ref label);
								break;

							case PropertyListItemType.DateTimeElapsed:
								var dateTime = DateTime.Parse(property.GetValue<string>());

								// Both spans pass false, so the elapsed part goes on the next line
								// after the date, for example "date" followed by a line " (3
								// hours)".
								AddSpan(ref label, new Span { Text = dateTime.FormatDateTime() }, false);
								AddSpan(ref label, new Span
								{
									Text = " (" + (DateTime.UtcNow - dateTime).FormatFriendlyHours() + ")",
									ForegroundColor = Color.Gray
								}, false);

								AddLabel(ref label);
								break;

							case PropertyListItemType.RelativeTime:
								AddSpan(ref label, new Span
								{
									Text = (TimeSpan.Parse(property.GetValue<string>()) - DateTime.UtcNow.TimeOfDay).FormatRelativeHour()
								}, !property.IsContinuation);

								AddLabel(ref label);
								break;

							case PropertyListItemType.ElapsedTime:
								TimeSpan timeSpan = TimeSpan.Parse(property.GetValue<string>());

								AddSpan(ref label, new Span { Text = timeSpan.FormatFriendlyHours() }, !property.IsContinuation);

								AddLabel(ref label);
								break;

							// Any other type is shown as its string value, flushed at once into
							// its own Label.
							default:
								AddSpan(ref label, new Span { Text = property.GetValue<string>() }, !property.IsContinuation);
                                AddLabel(ref label);
                                break;
						}
					}

					// Flushes text still pending, such as that from a final string-list property.
					if (label != null)
					{
						AddLabel(ref label);
					}
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		/// <summary>
		/// The header starts a new paragraph and each string then follows on its own line.
		/// </summary>
		private void AddStrings(Property p, ref FormattedString text, bool header, IEnumerable<String> strings)
		{
			if (header)
			{
				AddSpan(ref text, new Span { Text = p.Key, ForegroundColor = HeaderColor }, true);
			}

			foreach (var str in strings)
			{
				AddSpan(ref text, new Span { Text = str }, false);
			}
		}

		private void AddStringsFromDataArray(Property p, ref FormattedString text, bool header, DataArray array)
		{
			if (header)
			{
				AddSpan(ref text, new Span { Text = p.Key, ForegroundColor = HeaderColor }, true);
			}
			// Flushes the header into its own Label before the rows.
			AddLabel(ref text);

			// Only the first non-link column supplies row text; every link column becomes a
			// caption.
			var dataColumn = array.Columns.Where(c => !c.IsLinkColumn()).FirstOrDefault();
			List<DataColumn> linkColumns = array.Columns.Where(c => c.IsLinkColumn()).ToList();

			foreach (DataRow dataRow in array.Rows)
			{
				// A row with fewer values than the column index shows empty text.
				AddSpan(ref text, new Span { Text = dataColumn.Index < dataRow.Values.Length ? dataRow.Values[dataColumn.Index] : "" }, false);

				// With link columns, each row's text is flushed and followed by its own horizontal
				// row of captions.
				if (linkColumns.Count > 0)
				{
					AddLabel(ref text);
					var linkContainer = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = 0, Margin = 0, Spacing = 10 };

					foreach (DataColumn linkColumn in linkColumns)
					{
						var identifier = linkColumn.Index < dataRow.Values.Length ? dataRow.Values[linkColumn.Index] : null;
						// Adds a caption only when the row has a non-blank identifier for that
						// link column.
						if (!string.IsNullOrWhiteSpace(identifier))
						{
							var label = new Label { Margin = 0, TextColor = Color.FromHex("#3366BB"), Text = linkColumn.Caption };
							var tap = new TapGestureRecognizer();
							// The handler captures this iteration's label, linkColumn and
							// identifier.
							tap.Tapped +=
								async (s, e) =>
								{
									if (!InOnItemTapped)
									{
										try
										{
											InOnItemTapped = true;

											await label.PlayActionAnimation();
											NavigationService.Instance.NavigateToElement(linkColumn.GetLinkDestinationType(), identifier);
										}
										finally
										{
											InOnItemTapped = false;
										}
									}
								};

							label.GestureRecognizers.Add(tap);

							linkContainer.Children.Add(label);
						}
					}

					Children.Add(linkContainer);
				}
			}
		}

		private void AddView(Property p, ref FormattedString text, bool header, View view)
		{
			AddViews(p, ref text, header, view);
		}

		/// <summary>
		/// Flushes the header text first, so it appears above the added views.
		/// </summary>
		private void AddViews(Property p, ref FormattedString text, bool header, params View[] views)
		{
			if (header)
			{
				AddSpan(ref text, new Span { Text = p.Key, ForegroundColor = HeaderColor }, true);
			}
			AddLabel(ref text);
			foreach (View view in views)
			{
				Children.Add(view);
			}
		}

		/// <summary>
		/// Creates the FormattedString on first use and never prefixes the first span. A later span
		/// gets one NewLine, or two when newParagraph is true, which leaves a blank line.
		/// </summary>
		private void AddSpan(ref FormattedString text, Span span, bool newParagraph)
		{
			if (text == null)
			{
				text = new FormattedString();
			}

			if (text.Spans.Count > 0)
			{
				span.Text = (newParagraph ? Environment.NewLine : "") + Environment.NewLine + span.Text;
			}

			text.Spans.Add(span);
		}

		/// <summary>
		/// By default, only labels after the first child get a 10-unit top margin. Text is reset to
		/// null even when nothing was added.
		/// </summary>
		private void AddLabel(ref FormattedString text, bool? addSpace = null)
		{
			if (addSpace == null)
			{
				addSpace = Children.Count > 0;
			}

			if (text != null)
			{
				Children.Add(new Label
				{
					Margin = addSpace.Value ? new Thickness(0, 10, 0, 0) : new Thickness(),
					FormattedText = text,
					LineBreakMode = LineBreakMode.WordWrap
				});
			}

			text = null;
		}

		/// <summary>
		/// Depth of nested BeginUpdate calls; zero means no rebuild is in progress.
		/// </summary>
		private int UpdateCounter { get; set; }

		void BeginUpdate()
		{
			UpdateCounter++;
		}

		void EndUpdate()
		{
			UpdateCounter--;

			if (UpdateCounter == 0)
			{
				this.InvalidateMeasure();
				this.ForceLayout();
			}
		}

		/// <summary>
		/// Skips per-child invalidation during a rebuild; EndUpdate invalidates once at the end.
		/// </summary>
		protected override bool ShouldInvalidateOnChildAdded(View child)
		{
			return UpdateCounter == 0;
		}

		protected override bool ShouldInvalidateOnChildRemoved(View child)
		{
			return UpdateCounter == 0;
		}
	}
}
