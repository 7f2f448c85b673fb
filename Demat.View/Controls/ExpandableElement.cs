/*
 * Builds a collapsible audit section. A blue header row shows a completion indicator, a title with
 * an optional warning icon, and an arrow. Below it sits a row of question cards that starts at
 * zero height. Every bindable property except Caption calls PopulateListAsync, which clears the
 * control and rebuilds the header and cards from Items, Audit, HasWarning, HideBackground,
 * Commentaire and PlanAction. The inner grid, title stack, labels and arrow images are created
 * once in the constructor and reused by each rebuild, so each rebuild must empty them first.
 * Tapping the header runs OnClick, which shows or hides the second row; tapping a card navigates
 * to that card's question.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.ViewModel;
using Demat.ViewModel.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProgressRingControl.Forms.Plugin;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// The outer grid has two rows, both defined during a rebuild. Row 0 holds the blue header and
    /// row 1 holds Content, whose height OnClick switches between 0 and Auto.
    /// </summary>
    public class ExpandableElement : Grid
    {
        /// <summary>
        /// The header grid lives across rebuilds. Column 0 (auto width) holds the completion
        /// indicator, column 1 the title stack and column 2 the arrow icon, split 4:1 between the
        /// star columns.
        /// </summary>
        Grid grid;
        Xamarin.Forms.View content;
        /// <summary>
        /// Holds lblTitle, plus a warning image when HasWarning applies. It is emptied and refilled
        /// at the start of each rebuild.
        /// </summary>
        StackLayout sl_lblTitleFamille;
        Label lblTitle;
        Label lblComm;
        ImageSource _arrowRight;
        ImageSource _arrowDown;
        Image _headerIcon;
        /// <summary>
        /// True while row 1 is expanded. Each rebuild resets it to false because the new row
        /// definitions start row 1 at height 0.
        /// </summary>
        bool IsOpened;
        /// <summary>
        /// Unlike the other properties, Caption only writes lblTitle.Text and triggers no rebuild.
        /// This works because the same lblTitle instance is re-added to the title stack on every
        /// rebuild.
        /// </summary>
        public static readonly BindableProperty CaptionProperty =
           BindableProperty.Create(nameof(Caption), typeof(string), typeof(ExpandableGrid), null, propertyChanged: (b, o, n) => ((ExpandableElement)b).lblTitle.Text = (string)n);

        public static readonly BindableProperty HasWarningProperty =
            BindableProperty.Create(nameof(HasWarning), typeof(bool), typeof(ExpandableGrid), false, propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// Values below 1, including the default 0, let a card's ColorEtiquette tint it and make
        /// per-question action text white. A value of 1 or more keeps cards white and action text
        /// in the DematPink resource colour.
        /// </summary>
        public static readonly BindableProperty HideBackgroundProperty =
           BindableProperty.Create(nameof(HideBackground), typeof(int), typeof(ExpandableGrid), 0, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty AuditProperty =
            BindableProperty.Create(nameof(Audit), typeof(IAudit), typeof(ExpandableGrid), null, propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// Nothing is built until both Items and Audit are non-null. Audit is also passed to the
        /// question view when a card is tapped.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList<QuestionAffichee>), typeof(ExpandableGrid), null, propertyChanged: OnItemsSourceChanged);


        public static readonly BindableProperty CommentaireProperty =
            BindableProperty.Create(nameof(Commentaire), typeof(string), typeof(ExpandableGrid), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty PlanActionProperty =
            BindableProperty.Create(nameof(PlanAction), typeof(string), typeof(ExpandableGrid), null, propertyChanged: OnItemsSourceChanged);

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public bool HasWarning
        {
            get { return (bool)GetValue(HasWarningProperty); }
            set { SetValue(HasWarningProperty, value); }
        }

        public int HideBackground
        {
            get { return (int)GetValue(HideBackgroundProperty); }
            set { SetValue(HideBackgroundProperty, value); }
        }

        public IAudit Audit
        {
            get { return (IAudit)GetValue(AuditProperty); }
            set { SetValue(AuditProperty, value); }
        }

        public IList<QuestionAffichee> Items
        {
            get { return (IList<QuestionAffichee>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public string Commentaire
        {
            get { return (string)GetValue(CommentaireProperty); }
            set
            {
                SetValue(CommentaireProperty, value);
                lblComm.Text = value;
            }
        }

        public string PlanAction
        {
            get { return (string)GetValue(PlanActionProperty); }
            set { SetValue(PlanActionProperty, value); }
        }

        static readonly Thickness IconMargin = new Thickness(9, 0);

        /// <summary>
        /// HideBackground, Audit, Items, HasWarning, Commentaire and PlanAction all share this
        /// callback, so changing any one of them throws away and rebuilds the whole section.
        /// PopulateListAsync contains no await, so the rebuild runs to completion before this
        /// returns.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((ExpandableElement)bindable).PopulateListAsync();
        }

        /// <summary>
        /// The setter places the view in row 1, column 0 without removing any earlier Content.
        /// PopulateListAsync clears Children before setting it, so only one content view is present
        /// after a rebuild.
        /// </summary>
        public Xamarin.Forms.View Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                this.Children.Add(value, 0, 1);
            }
        }

        /// <summary>
        /// Runs synchronously from start to end, so a caller that does not await it still sees the
        /// finished layout.
        /// </summary>
        public async Task PopulateListAsync()
        {
            RowSpacing = 0;
            // Both this grid and the reused header grid are emptied. Without this, the previous
            // header, cards and completion indicator would stay alongside the new ones.
            this.Children.Clear();
            grid.Children.Clear();
            IsOpened = false;
            sl_lblTitleFamille.Children.Clear();
            sl_lblTitleFamille.Children.Add(lblTitle);

            // The warning icon sits next to the title only when HasWarning is set and the current
            // profile is not Technicien.
            if (HasWarning && BusinessServices.SettingsService.ProfilUtilisateur != ProfilUtilisateur.Technicien)
                sl_lblTitleFamille.Children.Add(new Image()
                {
                    Source = "warning",
                    HeightRequest = 15,
                });

            // A new header layout is created on each rebuild, so the tap recognizer added at the
            // end always belongs to the header that is currently shown.
            StackLayout layout = new StackLayout
            {
                Margin = new Thickness(1, 1, 1, 1),
                Padding = new Thickness(10, 10, 10, 10),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            StackLayout _layout = layout;
            _layout.GestureRecognizers.Clear();

            // If either Items or Audit is null, the control is left with no children after the
            // clear above.
            if (Items != null && Audit != null)
            {
                // Row 1 starts at height 0, so the section appears collapsed until the header is
                // tapped.
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = new GridLength(0)},
                };

                Children.Add(_layout, 0, 0);
                _layout.BackgroundColor = Color.FromHex("#5492B9");
                _layout.Children.Add(grid);
                grid.Children.Add(sl_lblTitleFamille, 1, 0);
                grid.Children.Add(_headerIcon, 2, 0);
                // The arrow points right to match the collapsed state.
                _headerIcon.Source = _arrowRight;
                var stack = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 5, 0, 5),
                };
                // Setting Content here adds the card stack to row 1 through the Content setter.
                Content = stack;
                Content.BackgroundColor = Color.FromHex("#FBFBFB");

                // Counts the questions whose HasReponse is true; it feeds the completion
                // percentage below.
                int numReponse = 0;
                foreach (var item in Items)
                {
                    var container = new Frame
                    {
                        Padding = new Thickness(0, 0, 0, 0),
                        BackgroundColor = Color.FromHex("fff"),
                        BorderColor = Color.FromHex("#fff"),
                        Margin = new Thickness(5, 0, 5, 0)
                    };

                    // On iOS the card frame's shadow is turned off; other platforms keep the Frame
                    // default.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        container.HasShadow = false;
                    }

                    var stackLayout = new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(15, 15, 15, 15),
                        Margin = new Thickness(3, 3, 3, 3),
                        BackgroundColor = Color.FromHex("fff"),
                    };
                    stack.Children.Add(container);
                    container.Content = stackLayout;

                    stackLayout.Children.Add(new HtmlFormattedLabel()
                    {
                        Text = item.LibelleQuestion,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Font = Xamarin.Forms.Font.SystemFontOfSize(NamedSize.Medium),
                    });

                    // A plain answer is shown as bold text. An object answer is parsed from JSON,
                    // and an empty object answer shows nothing.
                    if (!item.IsObject)
                    {
                        stackLayout.Children.Add(new Label
                        {
                            Text = item.Reponse,
                            VerticalOptions = LayoutOptions.End,
                            FontAttributes = FontAttributes.Bold,
                        });
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(item.Reponse))
                        {
                            try
                            {
                                // The expected shape is an array of arrays of Name/Value objects.
                                // For example,
                                // [[{"Name":"A","Value":"1"}],[{"Name":"B","Value":"2"}]] gives
                                // two pink rounded frames showing "A : 1" and "B : 2". The -10 top
                                // margin below pulls those lines closer together.
                                var jsonObject = JsonConvert.DeserializeObject<ObservableCollection<List<RootObject>>>(item.Reponse);
                                foreach (List<RootObject> JsonResponse in jsonObject)
                                {
                                    var objContainer = new Frame
                                    {
                                        BackgroundColor = Color.FromHex("#DBB7B8"),
                                        Padding = new Thickness(8, 18, 8, 8),
                                        CornerRadius = 8,
                                        HasShadow = false,
                                    };
                                    var objContainerSL = new StackLayout();
                                    objContainer.Content = objContainerSL;
                                    foreach (var it in JsonResponse)
                                        objContainerSL.Children.Add(new Label
                                        {
                                            Text = it.Name + " : " + it.Value,
                                            Margin = new Thickness(0, -10, 0, 0),
                                            TextColor = Color.FromHex("#656565")
                                        });

                                    stackLayout.Children.Add(objContainer);
                                }
                            }
                            catch (JsonReaderException)
                            {
                                // Only a JsonReaderException, meaning text that is not valid JSON,
                                // falls back to showing the raw answer in bold. Other exceptions
                                // from the parse are not caught here.
                                stackLayout.Children.Add(new Label
                                {
                                    Text = item.Reponse,
                                    VerticalOptions = LayoutOptions.End,
                                    FontAttributes = FontAttributes.Bold,
                                });
                            }
                        }
                    }

                    // A labelled answer tints the frame, its border and the inner layout with
                    // ColorEtiquette, but only while HideBackground is below 1. ColorEtiquette
                    // must be a hex string that Color.FromHex accepts.
                    if (!string.IsNullOrEmpty(item.Etiquette))
                    {
                        if (HideBackground < 1)
                        {
                            container.BackgroundColor = Color.FromHex(item.ColorEtiquette);
                            container.BorderColor = Color.FromHex(item.ColorEtiquette);
                            stackLayout.BackgroundColor = Color.FromHex(item.ColorEtiquette);
                        }
                    }
                    else
                    {
                        CircleProgressBar progression = new CircleProgressBar()
                        {
                            WidthRequest = 30,
                            HeightRequest = 30,
                            Margin = new Thickness(5, 0, 5, 0),
                            Maximun = 100,
                            Minimun = 0,
                            BackColor = Color.LightGray,
                            ForeColor = Color.Transparent,
                            TextColor = Color.Black,
                            BarHeight = 100,
                            Value = 100,
                            AnimationDuration = 1,
                            TextSize = 28,
                        };
                    }

                    // The question's own comment is shown in italics in the DematPink application
                    // resource colour.
                    if (!string.IsNullOrEmpty(item.Commentaire))
                    {
                        string z = "Commentaire : " + item.Commentaire;
                        stackLayout.Children.Add(new Label
                        {
                            Text = z,
                            VerticalOptions = LayoutOptions.End,
                            TextColor = (Color)Valderel.Core.Forms.ValderelApplication.Current.Resources["DematPink"],
                            FontAttributes = FontAttributes.Italic
                        });
                    }

                    if (!string.IsNullOrEmpty(item.PlanAction))
                    {
                        // PlanAction must be a JSON object with DateCreation and Description.
                        // Parse errors are not caught, so malformed text ends the rebuild. Only
                        // the text before the first space of DateCreation is shown, which drops
                        // any time part.
                        JObject obj = JObject.Parse(item.PlanAction);
                        string date = ((string)obj["DateCreation"]).Split(' ')[0];
                        string desc = "Action corrective : " + obj["Description"] + ", échéance : " + date;
                        // The text is white on a tinted card (HideBackground below 1) and
                        // DematPink otherwise, so it stays readable against the background.
                        if (HideBackground < 1)
                        {
                            stackLayout.Children.Add(new Label()
                            {
                                Text = desc,
                                VerticalOptions = LayoutOptions.End,
                                TextColor = Color.White,
                                FontAttributes = FontAttributes.Italic
                            });
                        }
                        else
                        {
                            stackLayout.Children.Add(new Label()
                            {
                                Text = desc,
                                VerticalOptions = LayoutOptions.End,
                                TextColor = (Color)Valderel.Core.Forms.ValderelApplication.Current.Resources["DematPink"],
                                FontAttributes = FontAttributes.Italic
                            });
                        }
                    }

                    // The missing-action warning row appears only when the item flags it and the
                    // user is not a Technicien.
                    if (item.IsPlanActionManquant && BusinessServices.SettingsService.ProfilUtilisateur != ProfilUtilisateur.Technicien)
                    {
                        var ligneActionManquante = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal
                        };
                        ligneActionManquante.Children.Add(new Image()
                        {
                            Source = "warning",
                            HeightRequest = 15,
                        });
                        ligneActionManquante.Children.Add(new Label()
                        {
                            Text = "Aucune action corrective renseignée",
                            VerticalOptions = LayoutOptions.End,
                            TextColor = (Color)Valderel.Core.Forms.ValderelApplication.Current.Resources["DematPink"],
                            FontAttributes = FontAttributes.Bold,
                            VerticalTextAlignment = TextAlignment.Center
                        });
                        stackLayout.Children.Add(ligneActionManquante);
                    }

                    // Each loop iteration gets its own item variable, so each card's command
                    // navigates to its own IdQuestion within the current Audit.
                    stackLayout.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            Valderel.Core.Navigation.NavigationService.Instance.Navigate(typeof(IQuestionView), false, Audit, item.IdQuestion);
                        })
                    });

                    if (item.HasReponse)
                        numReponse++;
                }

                // The section's own comment and action plan go in a pale pink block after all
                // question cards.
                if (!string.IsNullOrEmpty(Commentaire) || !string.IsNullOrEmpty(PlanAction))
                {
                    var margin = new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        BackgroundColor = Color.FromHex("#fae1e1"),
                        Padding = new Thickness(15, 15, 15, 15),
                        Margin = new Thickness(4,1,4,1),
                    };
                    stack.Children.Add(margin);
                    if (!string.IsNullOrEmpty(Commentaire))
                    {
                        margin.Children.Add(new Label
                        {
                            Text = "Commentaire : " + Commentaire,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            Font = Xamarin.Forms.Font.SystemFontOfSize(NamedSize.Medium).WithAttributes(FontAttributes.Italic),
                        });
                    }

                    if (!string.IsNullOrEmpty(PlanAction))
                    {
                        // Here DateCreation is shown in full. A missing key gives null through ?.
                        // and just leaves the due-date text empty.
                        JObject obj = JObject.Parse(PlanAction);
                        string date = obj["DateCreation"]?.ToString();
                        string desc = "Action corrective : " + obj["Description"] + ", " + "échéance : " + date;
                        margin.Children.Add(new Label
                        {
                            Text = desc,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            Font = Xamarin.Forms.Font.SystemFontOfSize(NamedSize.Medium).WithAttributes(FontAttributes.Italic),
                        });
                    }
                }

                // The percentage uses integer division and truncates. For example, 2 answered out
                // of 3 gives 200 / 3 = 66. The count guard keeps an empty Items at 0%.
                int numRep = 0;

                if (Items.Count > 0)
                    numRep = (numReponse * 100) / Items.Count;

                var color = Color.FromHex("#8ee69a");

                // Green is used only at exactly 100%. Since numReponse never exceeds Items.Count,
                // anything lower is red.
                if (numRep < 100)
                    color = Color.FromHex("#cc493f");

                // iOS uses a ProgressRing with a separate percentage label. Other platforms use a
                // CircleProgressBar that draws its own text and uses the red/green colour.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var label = new Label
                    {
                        Text = string.Concat(numRep.ToString(), "%"),
                        FontSize = 8,
                        TextColor = Color.White,
                        Margin = new Thickness(10, 0, 5, 0),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    decimal value;
                    value = 0M;
                    ProgressRing progression = null;
                    // The ring takes a fraction, so 66% becomes 0.66.
                    value = decimal.Divide((decimal)numRep, (decimal)100);
                    progression = new ProgressRing()
                    {
                        AnimatedProgress = (float)value,
                        ProgressColor = Color.FromHex("#8ee69a"),
                        BackgroundColor = Color.White,
                        RingBaseColor = Color.White,
                        RingProgressColor = Color.FromHex("#8ee69a"),
                        RingThickness = 5,
                        HeightRequest = 40,
                        WidthRequest = 40
                    };

                    if (progression != null && grid != null)
                    {
                        grid.Children.Add(progression, 0, 0);
                    }

                    // The label shares cell (0,0) with the ring, so it is drawn on top of it.
                    grid.Children.Add(label, 0, 0);
                }
                else
                {
                    // Value is on the 0 to 100 scale set by Minimun and Maximun, so numRep is used
                    // directly.
                    CircleProgressBar progression = new CircleProgressBar()
                    {
                        WidthRequest = 40,
                        HeightRequest = 40,
                        Margin = new Thickness(10, 0, 5, 0),
                        Maximun = 100,
                        Minimun = 0,
                        BackColor = Color.LightGray,
                        ForeColor = color,
                        TextColor = Color.White,
                        BarHeight = 30,
                        Value = numRep,
                        AnimationDuration = 1000,
                        TextSize = 20,
                        Text = string.Concat(numRep.ToString(), "%")
                    };
                    grid.Children.Add(progression, 0, 0);
                }
            }

            // The header tap toggles the section through OnClick. The recognizer is attached after
            // the body is built.
            _layout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(OnClick)
            });
        }

        /// <summary>
        /// Works only after a rebuild with non-null Items and Audit has created two row
        /// definitions. That is also the only case where the tappable header is in the layout.
        /// </summary>
        async void OnClick()
        {
            if (IsOpened)
            {
                // Height 0 hides the cards without removing them, so reopening the section needs
                // no rebuild.
                RowDefinitions[1].Height = 0;
                _headerIcon.Source = _arrowRight;
                IsOpened = false;
            }
            else
            {
                RowDefinitions[1].Height = GridLength.Auto;
                _headerIcon.Source = _arrowDown;
                IsOpened = true;
            }
        }

        /// <summary>
        /// Creates the parts that every rebuild reuses. No rows or content exist until
        /// PopulateListAsync runs through a property change.
        /// </summary>
        public ExpandableElement()
        {
            // Column 0 sizes to the progress indicator. The remaining width is split 4:1 between
            // the title and the arrow.
            grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                }
            };

            sl_lblTitleFamille = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            lblTitle = new Label
            {
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = 12,
            };

            lblComm = new Label
            {
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Both arrow images are loaded once and swapped by OnClick and PopulateListAsync,
            // which avoids reloading the files on each toggle.
            _arrowRight = ImageSource.FromFile("caret_right.png");
            _arrowDown = ImageSource.FromFile("caret_down.png");

            _headerIcon = new Image
            {
                VerticalOptions = LayoutOptions.Center,
            };
        }
    }
}
