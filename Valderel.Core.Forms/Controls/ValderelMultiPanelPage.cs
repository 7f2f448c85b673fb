/*
 * Lays out child views as side-by-side panels in columns of the base page's RootGrid, showing as
 * many at once as the device idiom and orientation allow. Setting ActivePanelIndex to an index
 * outside the shown range starts an animated shift under two async locks, which moves
 * FirstVisiblePanelIndex one step at a time. That index in turn decides which panel's back button
 * shows. Orientation changes rebuild the columns and place panels straight from ActivePanelIndex
 * without animation. A rightward pan and the back button both step back by setting
 * ActivePanelIndex to one before the first visible panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Async;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls {
	/// <summary>
	/// Views declared as content in XAML are added to Panels.
	/// </summary>
	[ContentProperty ( "Panels" )]
	public class ValderelMultiPanelPage : ValderelContentPage {
		/// <summary>
		/// Values outside 0..Panels.Count-1 are ignored by the change handler, so the visible range
		/// stays as it was.
		/// </summary>
		public static readonly BindableProperty ActivePanelIndexProperty = BindableProperty.Create (
			"ActivePanelIndex",
			typeof( int ),
			typeof( ValderelMultiPanelPage ),
			default( int ),
			BindingMode.TwoWay,
			propertyChanged : OnActivePanelIndexChanged
		);

		/// <summary>
		/// Only the page's private setter writes this, through the key; its change callback
		/// refreshes back-button visibility.
		/// </summary>
		internal static readonly BindablePropertyKey FirstVisiblePanelIndexPropertyKey = BindableProperty.CreateReadOnly (
			"FirstVisiblePanelIndex",
			typeof( int ),
			typeof( ValderelMultiPanelPage ),
			default( int ),
			BindingMode.OneWayToSource,
			propertyChanged : OnFirstVisiblePanelIndexChanged
		);

		public static readonly BindableProperty FirstVisiblePanelIndexProperty = FirstVisiblePanelIndexPropertyKey.BindableProperty;

		public static readonly BindableProperty PanelsProperty = BindableProperty.Create (
			"Panels",
			typeof( ObservableCollection<View> ),
			typeof( ValderelMultiPanelPage ),
			null,
			BindingMode.OneWay
		);

		public ObservableCollection<View> Panels {
			get { return (ObservableCollection<View>)GetValue ( PanelsProperty ); }
			set { SetValue ( PanelsProperty, value ); }
		}

		/// <summary>
		/// Each per-idiom count stores null when set below 1, so its getter falls back to a
		/// default: 1 for phones and tablet portrait, 2 for tablet landscape and desktop portrait,
		/// and 3 for desktop landscape, the last three capped by Panels.Count.
		/// </summary>
		private int? _phonePortraitPanelCount;
		public int PhonePortraitPanelCount {
			get { return _phonePortraitPanelCount ?? 1; }
			set { _phonePortraitPanelCount = value < 1 ? null : (int?)value; }
		}

		private int? _phoneLandscapePanelCount;
		public int PhoneLandscapePanelCount {
			get { return _phoneLandscapePanelCount ?? 1; }
			set { _phoneLandscapePanelCount = value < 1 ? null : (int?)value; }
		}

		private int? _tabletPortraitPanelCount;
		public int TabletPortraitPanelCount {
			get { return _tabletPortraitPanelCount ?? 1; }
			set { _tabletPortraitPanelCount = value < 1 ? null : (int?)value; }
		}

		private int? _tabletLandscapePanelCount;
		public int TabletLandscapePanelCount {
			// With no panels the cap makes this 0.
			get { return _tabletLandscapePanelCount ?? Math.Min ( 2, Panels.Count ); }
			set { _tabletLandscapePanelCount = value < 1 ? null : (int?)value; }
		}

		private int? _desktopPortraitPanelCount;
		public int DesktopPortraitPanelCount {
			get { return _desktopPortraitPanelCount ?? Math.Min ( 2, Panels.Count ); }
			set { _desktopPortraitPanelCount = value < 1 ? null : (int?)value; }
		}

		private int? _desktopLandscapePanelCount;
		public int DesktopLandscapePanelCount {
			get { return _desktopLandscapePanelCount ?? Math.Min ( 3, Panels.Count ); }
			set { _desktopLandscapePanelCount = value < 1 ? null : (int?)value; }
		}

		/// <summary>
		/// Idioms other than phone, tablet and desktop show one panel.
		/// </summary>
		private int VisiblePanelCount {
			get {
				if ( Device.Idiom == TargetIdiom.Phone )
					return Landscape.Value ? PhoneLandscapePanelCount : PhonePortraitPanelCount;
				if ( Device.Idiom == TargetIdiom.Tablet )
					return Landscape.Value ? TabletLandscapePanelCount : TabletPortraitPanelCount;
				if ( Device.Idiom == TargetIdiom.Desktop )
					return Landscape.Value ? DesktopLandscapePanelCount : DesktopPortraitPanelCount;
				return 1;
			}
		}

		public int ActivePanelIndex {
			get { return (int)GetValue ( ActivePanelIndexProperty ); }
			set { SetValue ( ActivePanelIndexProperty, value ); }
		}

		public int FirstVisiblePanelIndex {
			get { return (int)GetValue ( FirstVisiblePanelIndexProperty ); }
			private set { SetValue ( FirstVisiblePanelIndexPropertyKey, value ); }
		}

		private PanGestureRecognizer PanGestureRecognizer { get; set; }
		private List<ValderelMultiPanelBackButton> BackButtons { get; }
		/// <summary>
		/// True while an ActivePanelIndex change is animating; back presses are swallowed during
		/// that time.
		/// </summary>
		private bool InPanelChange { get; set; }

		/// <summary>
		/// Serialises panel changes on this page, so a second index change waits for the first
		/// animation to finish.
		/// </summary>
		private AsyncLock AsyncLock { get; } = new AsyncLock ( false );

		public ValderelMultiPanelPage () {
			PanGestureRecognizer = new PanGestureRecognizer ();
			PanGestureRecognizer.PanUpdated += OnPanUpdated;
			BackButtons = new List<ValderelMultiPanelBackButton> ();
			Panels = new ObservableCollection<View> ();
			Panels.CollectionChanged += OnPanelsCollectionChanged;
		}

		/// <summary>
		/// Only additions are handled; removing, replacing, moving or resetting panels throws
		/// NotSupportedException. Each new panel goes into grid row 1 and is searched for a back
		/// button tagged with its index in Panels.
		/// </summary>
		private void OnPanelsCollectionChanged ( object sender, NotifyCollectionChangedEventArgs e ) {
			if ( e.Action != NotifyCollectionChangedAction.Add )
				throw new NotSupportedException ();
			foreach ( var panel in e.NewItems ) {
				var pane = (View)panel;
				pane.SetValue ( Grid.RowProperty, 1 );
				RootGrid.Children.Insert ( 0, pane );
				FindBackButton ( pane, Panels.IndexOf ( pane ) );
			}
		}

		/// <summary>
		/// Lays out from scratch: columns are trimmed or added to match VisiblePanelCount, each
		/// panel is shown in its column or hidden in column 0, and the pan gesture is attached only
		/// when panels outnumber columns.
		/// </summary>
		protected override void OnOrientationChanged ( double width, double height ) {
			base.OnOrientationChanged ( width, height );
			var visiblePanelCount = VisiblePanelCount;
			while ( RootGrid.ColumnDefinitions.Count > visiblePanelCount )
				RootGrid.ColumnDefinitions.RemoveAt ( RootGrid.ColumnDefinitions.Count - 1 );
			while ( RootGrid.ColumnDefinitions.Count < visiblePanelCount )
				RootGrid.ColumnDefinitions.Add ( new ColumnDefinition () {
					Width = new GridLength ( 1, GridUnitType.Star )
				} );
			OnRootGridColumnCountChanged ();
			// For example, 5 panels with 2 columns and ActivePanelIndex 1 show panels 1 and 2 in
			// columns 0 and 1, and hide panels 0, 3 and 4.
			var panelRange = GetVisiblePanelRange ( ActivePanelIndex );
			for ( var i = 0; i < Panels.Count; i++ ) {
				Panels [ i ].IsVisible = panelRange.Contains ( i );
				if ( Panels [ i ].IsVisible )
					Panels [ i ].SetValue ( Grid.ColumnProperty, i - panelRange.FirstPanelIndex );
				else
					Panels [ i ].SetValue ( Grid.ColumnProperty, 0 );
			}
			if ( Panels.Count > visiblePanelCount )
				RootGrid.GestureRecognizers.Add ( PanGestureRecognizer );
			else
				RootGrid.GestureRecognizers.Remove ( PanGestureRecognizer );
			FirstVisiblePanelIndex = panelRange.FirstPanelIndex;
		}

		/// <summary>
		/// Inclusive range of panel indices.
		/// </summary>
		private struct PanelRange {
			public int FirstPanelIndex;
			public int LastPanelIndex;

			public bool Contains ( int index ) {
				return index >= this.FirstPanelIndex && index <= this.LastPanelIndex;
			}
		}

		/// <summary>
		/// Describes what is shown now, starting at FirstVisiblePanelIndex and clipped at the last
		/// panel.
		/// </summary>
		private PanelRange GetCurrentVisiblePanelRange () {
			return new PanelRange () {
				FirstPanelIndex = FirstVisiblePanelIndex,
				LastPanelIndex = Math.Min ( FirstVisiblePanelIndex + VisiblePanelCount - 1, Panels.Count - 1 )
			};
		}

		/// <summary>
		/// Puts the active panel first where possible, but pulls the range back to end at the last
		/// panel. With 5 panels and 2 visible, index 1 gives 1..2, while index 4 gives min(5, 4) =
		/// 4 as last and 3 as first.
		/// </summary>
		private PanelRange GetVisiblePanelRange ( int activePanelIndex ) {
			var visiblePanelCount = VisiblePanelCount;
			var lastPanelIndex = Math.Min ( activePanelIndex + visiblePanelCount - 1, Panels.Count - 1 );
			return new PanelRange () {
				LastPanelIndex = lastPanelIndex,
				FirstPanelIndex = lastPanelIndex - ( visiblePanelCount - 1 )
			};
		}

		/// <summary>
		/// Property-changed callbacks return void, so this is async void and the awaited work can
		/// continue after SetValue returns.
		/// </summary>
		private static async void OnActivePanelIndexChanged ( BindableObject bindable, object oldValue, object newValue ) {
			await ( (ValderelMultiPanelPage)bindable ).OnActivePanelIndexChanged ( (int)oldValue, (int)newValue );
		}

		private async Task OnActivePanelIndexChanged ( int oldValue, int newValue ) {
			if ( newValue < 0 || newValue > Panels.Count - 1 )
				return;
			// The shared ExpensiveTaskLock is taken before the page's own lock, and InPanelChange
			// is cleared in finally even if the animation throws.
			using ( await ElementExtensions.ExpensiveTaskLock.LockAsync () ) {
				using ( await AsyncLock.LockAsync () ) {
					try {
						InPanelChange = true;
						await UpdateFirstVisiblePanelAsync ( newValue );
					} finally {
						InPanelChange = false;
					}
				}
			}
		}

		/// <summary>
		/// Nothing moves when all panels fit or the new index is already visible. Otherwise the
		/// range shifts one panel per step. Each step slides the new range in from the side over
		/// 250 ms while the panel leaving it slides out, then hides the leaving panel and resets
		/// its offset.
		/// </summary>
		private async Task UpdateFirstVisiblePanelAsync ( int newActivePanelIndex ) {
			if ( Panels.Count <= VisiblePanelCount ) {
				return;
			}
			var visiblePanelRange = GetCurrentVisiblePanelRange ();
			if ( visiblePanelRange.Contains ( newActivePanelIndex ) ) {
				return;
			}
			if ( newActivePanelIndex < visiblePanelRange.FirstPanelIndex ) {
				// Moving left ends with the new active panel first. With 2 visible and range 3..4,
				// target 1 runs steps 2 and 1: panels 2 and 3 slide in while 4 leaves, then 1 and
				// 2 slide in while 3 leaves.
				for ( var firstPanelIndex = visiblePanelRange.FirstPanelIndex - 1; firstPanelIndex >= newActivePanelIndex; firstPanelIndex-- ) {
					FirstVisiblePanelIndex--;
					// This is the panel just past the new range on the right; its width sets how
					// far everything slides.
					var panelAtEnd = Panels [ firstPanelIndex + VisiblePanelCount ];
					var panelWidth = panelAtEnd.Width;
					var panelsInRange = new List<View> ();
					for ( var i = firstPanelIndex; i < firstPanelIndex + VisiblePanelCount; i++ ) {
						panelsInRange.Add ( Panels [ i ] );
					}
					var tasksInRange = new List<Task> ();
					for ( var i = 0; i < panelsInRange.Count; i++ ) {
						var elementToAnimate = panelsInRange [ i ];
						elementToAnimate.TranslationX = -panelWidth;
						elementToAnimate.IsVisible = true;
						elementToAnimate.SetValue ( Grid.ColumnProperty, i );
						tasksInRange.Add ( elementToAnimate.TranslateTo ( 0, 0, 250 ) );
					}
					tasksInRange.Add ( panelAtEnd.TranslateTo ( panelWidth, 0, 250 ) );
					await Task.WhenAll ( tasksInRange );
					panelAtEnd.IsVisible = false;
					panelAtEnd.TranslationX = 0;
				}
			} else if ( newActivePanelIndex > visiblePanelRange.LastPanelIndex ) {
				// Moving right ends with the new active panel last, not first as
				// GetVisiblePanelRange would place it. With 2 visible and range 0..1, target 3
				// runs steps 2 and 3 and ends on range 2..3.
				for ( var lastPanelInFirstPanelIndex = visiblePanelRange.LastPanelIndex + 1; lastPanelInFirstPanelIndex <= newActivePanelIndex; lastPanelInFirstPanelIndex++ ) {
					FirstVisiblePanelIndex++;
					// This is the panel just before the new range, which slides out to the left.
					var panelAtStart = Panels [ lastPanelInFirstPanelIndex - VisiblePanelCount ];
					var panelWidth = panelAtStart.Width;
					var panelsInRange = new List<View> ();
					for ( var i = lastPanelInFirstPanelIndex - VisiblePanelCount + 1; i <= lastPanelInFirstPanelIndex; i++ ) {
						panelsInRange.Add ( Panels [ i ] );
					}
					var tasksInRange = new List<Task> ();
					for ( var i = 0; i < panelsInRange.Count; i++ ) {
						var elementToAnimate = panelsInRange [ i ];
						elementToAnimate.TranslationX = panelWidth;
						elementToAnimate.IsVisible = true;
						elementToAnimate.SetValue ( Grid.ColumnProperty, i );
						tasksInRange.Add ( elementToAnimate.TranslateTo ( 0, 0, 250 ) );
					}
					tasksInRange.Add ( panelAtStart.TranslateTo ( -panelWidth, 0, 250 ) );
					await Task.WhenAll ( tasksInRange );
					panelAtStart.IsVisible = false;
					panelAtStart.TranslationX = 0;
					await Task.Yield ();
				}
			}
		}

		/// <summary>
		/// Shows a back button only on the leftmost visible panel, and only when earlier panels are
		/// off screen; at index 0 every back button is hidden.
		/// </summary>
		private static void OnFirstVisiblePanelIndexChanged ( BindableObject bindable, object oldValue, object newValue ) {
			var page = (ValderelMultiPanelPage)bindable;
			var firstVisiblePanelIndex = (int)newValue;
			foreach ( var backButton in page.BackButtons ) {
				backButton.IsVisible = firstVisiblePanelIndex > 0 && firstVisiblePanelIndex == backButton.PanelIndex;
			}
		}

		private double PanTranslationX { get; set; }

		private void OnPanUpdated ( object sender, PanUpdatedEventArgs e ) {
			switch ( e.StatusType ) {
				case GestureStatus.Started:
					this.PanTranslationX = 0;
					break;
				case GestureStatus.Running:
					// TotalX is the offset since the pan started, so the latest value is kept
					// as the current offset.
					this.PanTranslationX = e.TotalX;
					break;
				case GestureStatus.Completed:
					// A rightward pan wider than half the active panel steps back one panel; the
					// gesture is attached only when panels overflow the columns.
					if ( FirstVisiblePanelIndex > 0 && PanTranslationX > Panels [ ActivePanelIndex ].Width / 2.0 ) {
						ActivePanelIndex = FirstVisiblePanelIndex - 1;
					}
					break;
			}
		}

		/// <summary>
		/// Back is handled in the page first: swallowed during an animation, a step back when
		/// earlier panels are hidden, and the base behaviour only when the first panel is shown.
		/// </summary>
		protected override bool OnBackButtonPressed () {
			if ( InPanelChange )
				return true;
			if ( FirstVisiblePanelIndex > 0 ) {
				ActivePanelIndex = FirstVisiblePanelIndex - 1;
				return true;
			}
			return base.OnBackButtonPressed ();
		}

		/// <summary>
		/// Searches depth-first through layout children and stops at the first back button, so each
		/// panel registers at most one.
		/// </summary>
		private bool FindBackButton ( Element element, int panelIndex ) {
			var backButton = element as ValderelMultiPanelBackButton;
			if ( backButton != null ) {
				backButton.PanelIndex = panelIndex;
				BackButtons.Add ( backButton );
				return true;
			}
			var layout = element as ILayoutController;
			if ( layout != null ) {
				foreach ( var child in layout.Children ) {
					if ( FindBackButton ( child, panelIndex ) )
						return true;
				}
			}
			return false;
		}
	}
}
