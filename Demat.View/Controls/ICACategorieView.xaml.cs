/*
 * Builds a collapsible section for one CategorieICA: a header whose arrow icons and error image
 * follow the category's EstRenseigne and AErreur values, and a grid of question controls built
 * only when the section is first opened. The constructor binds the view to the category and reads
 * shared style resources. Toggling IsOpened, by a tap or by the category's OnReset event, creates
 * the grid once through CreateQuestionsReponsesGrid and then shows or hides it. Each grid row gets
 * an input chosen by question type from CreateQuestionReponseView, and AddErrorMessage adds a
 * bound error label under it.
 */
using System;
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.Objects;
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ICACategorieView : StackLayout
    {
        /// <summary>
        /// A change calls OnIsFilledChanged, which swaps the arrow icons between their plain and
        /// pink variants.
        /// </summary>
        public static readonly BindableProperty IsFilledProperty = BindableProperty.Create("IsFilled",
				typeof(bool), typeof(ICACategorieView), false, BindingMode.OneWay, null, OnIsFilledChanged);

        /// <summary>
        /// A change copies the new value onto the ErrorImage visibility.
        /// </summary>
        public static readonly BindableProperty ErrorImageIsVisibleProperty = BindableProperty.Create("ErrorImageIsVisible",
                typeof(bool), typeof(ICACategorieView), false, BindingMode.OneWay, null, OnErrorImageIsVisibleChanged);

        public event EventHandler Opened;

        private Style _entryMessageErreurStyle;
        private Color _dematLightGray;
        private Grid _questionsReponsesGrid;
        private bool _isOpened;
        /// <summary>
        /// Shared by numeric entries and their error labels so the message lines up under the
        /// field; the date width below serves date entries the same way.
        /// </summary>
        private double _entryWidthRequest = 80d;
        private double _dateEntryWidthRequest = 150d;

        public bool IsFilled
        {
            get { return (bool)GetValue(IsFilledProperty); }
            set { SetValue(IsFilledProperty, value); }
        }

        public bool ErrorImageIsVisible
        {
            get { return (bool) GetValue(ErrorImageIsVisibleProperty); }
            set { SetValue(ErrorImageIsVisibleProperty, value); }
        }

        /// <summary>
        /// The setter acts only on a real change, because OnIsOpenedChanged flips visibilities
        /// instead of setting them, so a repeated value would put the arrows and grid out of step
        /// with IsOpened.
        /// </summary>
        public bool IsOpened
        {
            get { return _isOpened; }
            set
            {
                if (value != _isOpened)
                {
                    _isOpened = value;
                    OnIsOpenedChanged();
                }
            }
        }

        /// <summary>
        /// The category becomes the BindingContext, so the header bindings resolve against
        /// EstRenseigne and AErreur. If a style or color resource is missing or of another type,
        /// its field keeps its default value.
        /// </summary>
        public ICACategorieView(CategorieICA categorie)
        {
            InitializeComponent();

            BindingContext = categorie;
            SetBinding(IsFilledProperty, new Binding("EstRenseigne"));
            SetBinding(ErrorImageIsVisibleProperty, new Binding("AErreur"));
            // Called directly because a bound false equals the property's default and raises no
            // change callback, which would leave the arrows without a source.
            GetArrowImageSource(categorie.EstRenseigne);

            object style;
            Application.Current.Resources.TryGetValue("EntryMessageErreurStyle", out style);
            if (style is Style)
            {
                _entryMessageErreurStyle = (Style) style;
            }

            object color;
            Application.Current.Resources.TryGetValue("DematLightGray", out color);
            if (color is Color)
            {
                var c = (Color) color;
                _dematLightGray = c;
            }

            categorie.OnReset += OnCategorieReset;
        }

        private void OnCategorieReset(object sender, EventArgs e)
        {
            IsOpened = false;
        }

        private void OnTapped(object sender, EventArgs e)
        {
            IsOpened = !IsOpened;
        }

        /// <summary>
        /// On the first opening the grid is built hidden and added to Children, so the flip below
        /// makes it visible; later changes only flip it. If QuestionsReponses is null no grid is
        /// made and only the arrows change. Opened is raised only on opening.
        /// </summary>
        private void OnIsOpenedChanged()
        {
            if (IsOpened)
            {
                var categorie = (CategorieICA) BindingContext;
                if (_questionsReponsesGrid == null && (categorie.QuestionsReponses != null))
                {
                    _questionsReponsesGrid = CreateQuestionsReponsesGrid(categorie.QuestionsReponses);
                    _questionsReponsesGrid.IsVisible = false;
                    Children.Add(_questionsReponsesGrid);
                }
            }

            ArrowDown.IsVisible = !ArrowDown.IsVisible;
            ArrowUp.IsVisible = !ArrowUp.IsVisible;
            if (_questionsReponsesGrid != null)
            {
                _questionsReponsesGrid.IsVisible = !_questionsReponsesGrid.IsVisible;
            }
            if (IsOpened)
            {
                Opened?.Invoke(this, new EventArgs());
            }
        }

        private static void OnIsFilledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var categorieView = ((ICACategorieView) bindable);
            categorieView.GetArrowImageSource((bool)newValue);
        }

        private static void OnErrorImageIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ICACategorieView)bindable).ErrorImage.IsVisible = (bool) newValue;
        }

        /// <summary>
        /// For true this loads "arrow_down_pink.png" and "arrow_up_pink.png"; for false,
        /// "arrow_down.png" and "arrow_up.png".
        /// </summary>
        private void GetArrowImageSource(bool estRenseigne)
        {
            var pink = estRenseigne ? "_pink" : "";
            ArrowDown.Source = ImageSource.FromFile($"arrow_down{pink}.png");
            ArrowUp.Source = ImageSource.FromFile($"arrow_up{pink}.png");
        }

        /// <summary>
        /// rowCount holds the number of rows defined so far, and each question starts a new row.
        /// Booleen and Entier put the control in column 0 and its label in column 1; other types
        /// span columns 0 to 2 (exclusive). Worked example: an Entier question gives rows 0 and 1
        /// (control, error), then a Commentaire with a label takes row 2 for the label, row 3 for
        /// the editor and row 4 for its error, leaving rowCount at 5.
        /// </summary>
        private Grid CreateQuestionsReponsesGrid(IList<QuestionReponse> questionsReponses)
        {
            var grid = new Grid()
            {
                RowSpacing = Device.RuntimePlatform == "iOS" ? 4 : 0,
                IsVisible = false
            };
            
            var rowCount = 0;
            var sousQuestionColumn = SetGridColumn(questionsReponses, grid);

            foreach (var questionReponse in questionsReponses)
            {
                rowCount = CreateRow(grid, rowCount);

                var currentRow = rowCount - 1;
                var column = 1;
                if (questionReponse.Question.Type == TypeQuestion.Booleen || questionReponse.Question.Type == TypeQuestion.Entier)
                {
                    // The column definitions are shared by the whole grid, so one long label turns
                    // column 0 to Auto and column 1 to Star for every row.
                    if (questionReponse.Question.Libelle.Length > 25)
                    {
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                        
                    }
                    grid.Children.Add(CreateQuestionReponseView(questionReponse, false), 0, currentRow);
                    grid.Children.Add(new Label
                    {
                        VerticalTextAlignment = TextAlignment.Center,
                        Text = questionReponse.Question.Libelle
                    }, 1, currentRow);
                    
                } else
                {
                    // Equals 2, the number of columns from SetGridColumn, used as the right edge
                    // so the view covers both columns.
                    column = sousQuestionColumn;
                    if (questionReponse.Question.Type == TypeQuestion.Commentaire
                        || questionReponse.Question.Type == TypeQuestion.Date)
                    {
                        if (questionReponse.Question.Libelle != null)
                        {
                            grid.Children.Add(new Label()
                            {
                                Text = questionReponse.Question.Libelle,
                                Margin = new Thickness(0, 5, 0, 0)
                            }, 0, column, currentRow, currentRow + 1);
                            // The label takes the current row, so a new row is added and the
                            // control moves down into it.
                            rowCount = CreateRow(grid, rowCount);
                            currentRow++;
                        }
                    }

                    grid.Children.Add(CreateQuestionReponseView(questionReponse, false), 0, column, currentRow, currentRow + 1);
                }

                // Passed as column 0 with a span of 1 or 2: under a Booleen or Entier control the
                // error fills only column 0, otherwise it spans the full width.
                AddErrorMessage(questionReponse, grid, 0, column, currentRow, ref rowCount);
            }

            return grid;
        }

        /// <summary>
        /// Adds one Auto-height row and returns the new count; callers store the result since the
        /// parameter is passed by value.
        /// </summary>
        private int CreateRow(Grid grid, int rowCount)
        {
            grid.RowDefinitions.Add(new RowDefinition()
            {
                Height = GridLength.Auto
            });
            return ++rowCount;
        }

        /// <summary>
        /// Adds two equal Star columns and returns 2, the number of columns added.
        /// </summary>
        private int SetGridColumn(IList<QuestionReponse> questionsReponses, Grid grid)
        {
            var columnCount = 0;
            for (; columnCount != 2; columnCount++)
            {
                grid.ColumnDefinitions.Add((new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star)
                }));
            }

            return columnCount;
        }


        /// <summary>
        /// Titre and Avertissement return a read-only view early, with no effect or error binding,
        /// and keep the inherited BindingContext. Other types get an input bound to ValeurSaisie on
        /// the question's Reponse. Any type not tested here, Entier included, gets an integer
        /// numeric entry.
        /// </summary>
        private Xamarin.Forms.View CreateQuestionReponseView(QuestionReponse questionReponse, bool estSousQuestion)
        {
            if (questionReponse.Question.Type == TypeQuestion.Titre)
            {
                return new Label()
                {
                    Text = questionReponse.Question.Libelle,
                    Margin = Device.RuntimePlatform == "iOS" ? new Thickness(0d) : new Thickness(0, 5, 0, 0)
                };
            }

            if (questionReponse.Question.Type == TypeQuestion.Avertissement)
            {
                var sl = new StackLayout() {Orientation = StackOrientation.Horizontal};
                sl.BackgroundColor = Color.White;
                sl.Padding = new Thickness(5);
                sl.Children.Add(new Image()
                {
                    HeightRequest = 25,
                    Source = ImageSource.FromFile("information.png"),
                    VerticalOptions = LayoutOptions.Center
                });
                sl.Children.Add(new Label()
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    Text = questionReponse.Question.Libelle
                });

                // The Frame's black background shows through its padding of 1, drawing a thin
                // border around the white content.
                var border = new Frame();
                border.Margin = new Thickness(0, 5, 0, 0);
                border.CornerRadius = 0;
                border.Padding = new Thickness(1);
                border.BackgroundColor = Color.Black;
                border.HorizontalOptions = LayoutOptions.Center;
                border.HasShadow = false;
                border.Content = sl;

                return border;
            }

            Xamarin.Forms.View element;
            if (questionReponse.Question.Type == TypeQuestion.Texte)
            {
                element = new Entry();
                if (questionReponse.Question.Libelle != null)
                {
                    ((Entry) element).Placeholder = questionReponse.Question.Libelle;
                }
                element.SetBinding(Entry.TextProperty, new Binding("ValeurSaisie"));
            } else if (questionReponse.Question.Type == TypeQuestion.Commentaire)
            {
                element = new DematEditor();
                element.SetBinding(Editor.TextProperty, new Binding("ValeurSaisie"));
            } else if (questionReponse.Question.Type == TypeQuestion.Date)
            {
                element = new ValderelDateEntry()
                {
                    WidthRequest = _dateEntryWidthRequest,
                    HorizontalOptions = LayoutOptions.Center
                };
                element.SetBinding(ValderelDateEntry.TextProperty, new Binding("ValeurSaisie"));
            }
            else if (questionReponse.Question.Type == TypeQuestion.Booleen)
            {
                element = new Switch()
                {
                    HorizontalOptions = estSousQuestion ? LayoutOptions.Center : LayoutOptions.End
                };
                element.SetBinding(Switch.IsToggledProperty, "ValeurSaisie");
            }  else if (questionReponse.Question.Type == TypeQuestion.Photo)
            {
                element = new DematPictureEditor()
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    HorizontalOptions =  estSousQuestion ? LayoutOptions.Center : LayoutOptions.End
                };
                element.SetBinding(DematPictureEditor.ImageDataProperty, "ValeurSaisie");
            } else
            {
                element = new ValderelNumericEntry()
                {
                    WidthRequest = _entryWidthRequest,
                    Integer = true,
                    HorizontalOptions = estSousQuestion ? LayoutOptions.Center : LayoutOptions.End
                };
                element.SetBinding(ValderelNumericEntry.NumericTextProperty, new Binding("ValeurSaisie"));
            }
            // The effect together with HasError bound to ValeurInvalide lets the input show an
            // error state when the answer is invalid.
            element.Effects.Add(new Effects.EntryEffect());
            element.SetBinding(Demat.View.Effects.EntryEffectHelper.HasErrorProperty, new Binding("ValeurInvalide"));
            element.VerticalOptions = LayoutOptions.Center;
            // Set last so that every binding above resolves against the Reponse and not against
            // the category inherited from this view.
            element.BindingContext = questionReponse.Reponse;

            return element;
        }

        /// <summary>
        /// column is the left column and columnSpan the count of columns covered. Titre and
        /// Avertissement get no error label. When the question ended on the last defined row, a new
        /// row is added so the error sits below the input and never on top of it.
        /// </summary>
        private void AddErrorMessage(QuestionReponse questionReponse, Grid grid, int column, int columnSpan, int currentRow, ref int rowCount)
        {
            if (questionReponse.Question.Type == TypeQuestion.Titre || questionReponse.Question.Type == TypeQuestion.Avertissement)
            {
                return;
            }

            if (currentRow == rowCount - 1)
            {
                rowCount = CreateRow(grid, rowCount);
            }

            var error = new Label
            {
                Style = _entryMessageErreurStyle,
                Margin = Device.RuntimePlatform == "Android" ? new Thickness(5, 0, 0, 5) : new Thickness(0, 0, 0, 5),
            };
            // Date errors match the centered date entry's width, and Entier or Booleen errors
            // match the numeric entry width at End, so each message lines up under its control.
            if (questionReponse.Question.Type == TypeQuestion.Date)
            {
                error.HorizontalOptions = LayoutOptions.Center;
                error.WidthRequest = _dateEntryWidthRequest;
            }
            else if (questionReponse.Question.Type == TypeQuestion.Entier || questionReponse.Question.Type == TypeQuestion.Booleen)
            {
                error.HorizontalOptions = LayoutOptions.End;
                error.WidthRequest = _entryWidthRequest;
            }

            error.BindingContext = questionReponse.Reponse;
            error.SetBinding(Label.TextProperty, new Binding("MessageErreur"));
            // The label's text and visibility follow MessageErreur and ValeurInvalide on the same
            // Reponse the input is bound to.
            error.SetBinding(IsVisibleProperty, new Binding("ValeurInvalide"));

            grid.Children.Add(error, column, column + columnSpan, rowCount - 1, rowCount);
        }
    }
}
