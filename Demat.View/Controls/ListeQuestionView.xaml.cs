/*
 * Shows one category of questions as a panel that opens and closes on tap, with arrow icons and an
 * error icon driven by bindings to the category's EstRenseigne and AErreur. The first time the
 * panel opens, it builds a Grid of question/answer controls from the category's QuestionsReponses
 * and appends it below the header. After that, each toggle only flips the visibility of the arrows
 * and the grid. Each input control and its error label bind to the answer object, reading
 * ValeurSaisie, ValeurInvalide and MessageErreur. A reset on the category closes the panel through
 * the same IsOpened path.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.View.Effects;
using Demat.ViewModel.Objects;
using Valderel.Core.Forms.Controls;

using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Demat.ViewModel.ValidationSaisie;
using Xamarin.Forms.Xaml;

namespace Demat.View.Controls
{
    public partial class ListeQuestionView : StackLayout
    {
        /// <summary>
        /// Its default is false, so a bound false value raises no change callback; the constructor
        /// therefore sets the arrow images itself.
        /// </summary>
        public static readonly BindableProperty IsFilledProperty = BindableProperty.Create(
                propertyName: "IsFilled",
                returnType: typeof(bool),
                declaringType: typeof(ListeQuestionView),
                defaultValue: default(bool),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnIsFilledChanged);

        /// <summary>
        /// Mirrors the category's error flag onto the ErrorImage control through the change
        /// callback.
        /// </summary>
        public static readonly BindableProperty ErrorImageIsVisibleProperty = BindableProperty.Create(
                propertyName: "ErrorImageIsVisible",
                returnType: typeof(bool),
                declaringType: typeof(ListeQuestionView),
                defaultValue: default(bool),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnErrorImageIsVisibleChanged);

        /// <summary>
        /// Raised only when the panel opens, after the question grid has been shown.
        /// </summary>
        public event EventHandler Opened;

        /// <summary>
        /// Read from the application resources in the constructor; stays null if the resource is
        /// missing or is not a Style.
        /// </summary>
        private Style _entryMessageErreurStyle;
        /// <summary>
        /// Set only when the DematLightGray resource exists and holds a Color; otherwise it keeps
        /// the default Color.
        /// </summary>
        private Color _dematLightGray;

        /// <summary>
        /// Built on the first opening and then kept, so later toggles reuse the same controls and
        /// the values they hold.
        /// </summary>
        private Grid _questionsReponsesGrid;
        private bool _isOpened;

        /// <summary>
        /// Shared by numeric entries and their error labels, so a message lines up under its input.
        /// </summary>
        private double _entryWidthRequest = 80;
        /// <summary>
        /// Width used by date entries and by the error labels placed under them.
        /// </summary>
        private double _dateEntryWidthRequest = 150;

        public bool IsFilled
        {
            get
            {
                return (bool)GetValue(IsFilledProperty);
            }
            set
            {
                SetValue(IsFilledProperty, value);
            }
        }

        public bool ErrorImageIsVisible
        {
            get
            {
                return (bool)GetValue(ErrorImageIsVisibleProperty);
            }
            set
            {
                SetValue(ErrorImageIsVisibleProperty, value);
            }
        }

        public bool IsOpened
        {
            get
            {
                return _isOpened;
            }

            // The change handler flips visibilities instead of setting them, so it must run only
            // on a real change, or the arrows and grid would fall out of step.
            set
            {
                if (value != _isOpened)
                {
                    _isOpened = value;

                    OnIsOpenedChanged();
                }
            }
        }

        public ListeQuestionView(CategorieICA categorie)
        {
            InitializeComponent();

            // The context must be set before the two bindings below, because their paths resolve
            // against the category.
            BindingContext = categorie;

            this.SetBinding(ListeQuestionView.IsFilledProperty, nameof(CategorieICA.EstRenseigne));

            this.SetBinding(ErrorImageIsVisibleProperty, nameof(CategorieICA.AErreur));

            // Sets the arrow sources directly, because binding a false EstRenseigne matches the
            // default and raises no change callback.
            GetArrowImageSource(categorie.EstRenseigne);

            object res;
            Application.Current.Resources.TryGetValue("EntryMessageErreurStyle", out res);

            var style = res as Style;
            if (style != null)
            {
                _entryMessageErreurStyle = style;
            }

            object col;
            Application.Current.Resources.TryGetValue("DematLightGray", out col);

            if (col is Color)
            {
                var c = (Color)col;
                _dematLightGray = c;
            }

            // When the category is reset, the panel closes through the IsOpened setter.
            categorie.OnReset += OnCategorieReset;
        }

        void OnCategorieReset(object sender, EventArgs e)
        {
            IsOpened = false;
        }

        void OnTapped(object sender, EventArgs e)
        {
            IsOpened = !IsOpened;
        }

        /// <summary>
        /// On opening, builds the grid once if there are questions, then flips the arrows and the
        /// grid's visibility. The grid is added hidden so the flip below makes it visible. With a
        /// null QuestionsReponses, no grid exists, but the arrows still flip and Opened is still
        /// raised.
        /// </summary>
        void OnIsOpenedChanged()
        {
            if (IsOpened)
            {
                var categorie = (CategorieICA)BindingContext;

                if (_questionsReponsesGrid == null && categorie.QuestionsReponses != null)
                {
                    _questionsReponsesGrid = CreateQuestionsReponsesGrid(categorie.QuestionsReponses);

                    _questionsReponsesGrid.IsVisible = false;

                    Children.Add(_questionsReponsesGrid);
                }
            }

            // The two arrows stay opposite only if exactly one of them is visible to begin with.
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

        static void OnIsFilledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var me = (ListeQuestionView)bindable;

            me.GetArrowImageSource((bool)newValue);
        }

        static void OnErrorImageIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var me = (ListeQuestionView)bindable;

            me.ErrorImage.IsVisible = (bool)newValue;
        }

        /// <summary>
        /// Picks the image pair from the filled state, for example true gives arrow_down_pink.png
        /// and arrow_up_pink.png, and false gives arrow_down.png and arrow_up.png.
        /// </summary>
        void GetArrowImageSource(bool estRenseigne)
        {
            string renseigne = estRenseigne ? "_pink" : "";

            ArrowDown.Source = ImageSource.FromFile($"arrow_down{renseigne}.png");
            ArrowUp.Source = ImageSource.FromFile($"arrow_up{renseigne}.png");
        }

        /// <summary>
        /// Lays out one or more rows per question over two columns. Boolean and integer questions
        /// put the control in column 0 and their label in column 1. Every other type spans both
        /// columns, and date and comment questions first get their label on a row of its own. Each
        /// question that is not a title or warning then gets a row for its error message. For
        /// example, an Entier then a labelled Date gives: row 0 control and label, row 1 error, row
        /// 2 date label, row 3 date entry, row 4 error.
        /// </summary>
        Grid CreateQuestionsReponsesGrid(IList<QuestionReponse> questionsReponses)
        {
            // Row spacing is 4 on iOS and 0 on other platforms.
            var questionsReponsesGrid = new Grid { RowSpacing = Device.RuntimePlatform == Device.iOS ? 4 : 0 };
            questionsReponsesGrid.IsVisible = false;

            var grid = questionsReponsesGrid;

            var rowCount = 0;
            var nbColumn = SetGridColumn(questionsReponses, grid);
            foreach (var questionReponse in questionsReponses)
            {
                // CreateRow returns the new count, so the row just added is at index rowCount - 1.
                rowCount = CreateRow(grid, rowCount);

                var row = rowCount - 1;

                var currentColumn = 1;

                // currentColumn stays 1 here, so the error label later spans only column 0, under
                // the control.
                if (questionReponse.Question.Type == TypeQuestion.Booleen || questionReponse.Question.Type == TypeQuestion.Entier)
                {
                    // The column definitions belong to the whole grid, so one long label switches
                    // column 0 to Auto width for every row.
                    if (questionReponse.Question.Libelle.Length > 25)
                    {
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    }

                    grid.Children.Add(CreateQuestionReponseView(questionReponse, false), 0, row);
                    grid.Children.Add(new Label { VerticalTextAlignment = TextAlignment.Center, Text = questionReponse.Question.Libelle }, 1, row);
                }
                else
                {
                    // nbColumn is used as a span here: with 2, the control covers columns 0 and 1.
                    currentColumn = nbColumn;

                    if (questionReponse.Question.Type == TypeQuestion.Date || questionReponse.Question.Type == TypeQuestion.Commentaire)
                    {
                        if (questionReponse.Question.Libelle != null)
                        {
                            grid.Children.Add(new Label { Text = questionReponse.Question.Libelle, Margin = new Thickness(0, 5, 0, 0) }, 0, currentColumn, row, row + 1);
                            // The label takes the current row, so a new row is added and row is
                            // advanced for the control itself.
                            rowCount = CreateRow(grid, rowCount);
                            row++;
                        }
                    }

                    grid.Children.Add(CreateQuestionReponseView(questionReponse, false), 0, currentColumn, row, row + 1);
                }

                AddErrorMessage(questionReponse, grid, 0, currentColumn, row, ref rowCount);
            }

            return grid;
        }

        /// <summary>
        /// Appends an Auto-height row and returns the count plus one. Callers must store the
        /// result, because the count is passed by value.
        /// </summary>
        int CreateRow(Grid grid, int rowCount)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            return ++rowCount;
        }

        /// <summary>
        /// Adds exactly two star columns and returns 2.
        /// </summary>
        int SetGridColumn(IList<QuestionReponse> questionsReponses, Grid grid)
        {
            var nbColumn = 0;

            for (; nbColumn != 2; nbColumn++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            return nbColumn;
        }

        /// <summary>
        /// Titles and warnings return plain display views with no bindings. Every other type gets
        /// an input bound two ways: its value to ValeurSaisie, and its error highlight to
        /// ValeurInvalide through EntryEffect. Any type not listed, including Entier, falls to an
        /// integer numeric entry. estSousQuestion changes only the horizontal alignment, and this
        /// file always passes false.
        /// </summary>
        Xamarin.Forms.View CreateQuestionReponseView(QuestionReponse questionReponse, bool estSousQuestion)
        {
            if (questionReponse.Question.Type == TypeQuestion.Titre)
            {
                return new Label
                {
                    Text = questionReponse.Question.Libelle,
                    Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0) : new Thickness(0, 5, 0, 0)
                };
            }
            else if (questionReponse.Question.Type == TypeQuestion.Avertissement)
            {
                // Draws a warning as a black 1-pixel border around a white box that holds an
                // information icon and the text.
                return new Frame
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    CornerRadius = 0,
                    Padding = new Thickness(1),
                    BackgroundColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        BackgroundColor = Color.White,
                        Padding = new Thickness(5),
                        Children =
                        {
                            new Image { HeightRequest = 25, Source = "information.png", VerticalOptions = LayoutOptions.Center },
                            new Label { Margin = new Thickness(5, 0, 0, 0), Text = questionReponse.Question.Libelle }
                        }
                    }
                };
            }

            Xamarin.Forms.View questionReponseView;

            if (questionReponse.Question.Type == TypeQuestion.Texte)
            {
                questionReponseView = new Entry();
                if (questionReponse.Question.Libelle != null)
                {
                    ((Entry)questionReponseView).Placeholder = questionReponse.Question.Libelle;
                }
                questionReponseView.SetBinding(Entry.TextProperty, nameof(ValidationSaisieBase.ValeurSaisie));
            }
            else if (questionReponse.Question.Type == TypeQuestion.Commentaire)
            {
                questionReponseView = new DematEditor();
                questionReponseView.SetBinding(Editor.TextProperty, nameof(ValidationSaisieBase.ValeurSaisie));
            }
            else if (questionReponse.Question.Type == TypeQuestion.Date)
            {
                questionReponseView = new ValderelDateEntry { WidthRequest = _dateEntryWidthRequest, HorizontalOptions = LayoutOptions.Center };
                questionReponseView.SetBinding(ValderelDateEntry.TextProperty, nameof(ValidationSaisieBase.ValeurSaisie));
            }
            else if (questionReponse.Question.Type == TypeQuestion.Booleen)
            {
                questionReponseView = new Switch { HorizontalOptions = estSousQuestion ? LayoutOptions.Center : LayoutOptions.End };
                questionReponseView.SetBinding(Switch.IsToggledProperty, nameof(ValidationSaisieBase.ValeurSaisie));
            }
            else if (questionReponse.Question.Type == TypeQuestion.Photo)
            {
                questionReponseView = new DematPictureEditor { Margin = new Thickness(0, 5, 0, 0), HorizontalOptions = estSousQuestion ? LayoutOptions.Center : LayoutOptions.End };
                questionReponseView.SetBinding(DematPictureEditor.ImageDataProperty, nameof(ValidationSaisieBase.ValeurSaisie));
            }
            else
            {
                questionReponseView = new ValderelNumericEntry { Integer = true, WidthRequest = _entryWidthRequest, HorizontalOptions = estSousQuestion ? LayoutOptions.Center : LayoutOptions.End };
                questionReponseView.SetBinding(ValderelNumericEntry.NumericTextProperty, nameof(ValidationSaisieBase.ValeurSaisie));
            }

            // Lets the effect show an error state driven by the bound HasError value.
            questionReponseView.Effects.Add(new EntryEffect());
            questionReponseView.SetBinding(EntryEffectHelper.HasErrorProperty, nameof(ValidationSaisieBase.ValeurInvalide));

            questionReponseView.VerticalOptions = LayoutOptions.Center;

            // Every binding path on this control names a member of Reponse, which the bindings
            // resolve against.
            questionReponseView.BindingContext = questionReponse.Reponse;

            return questionReponseView;
        }

        /// <summary>
        /// Adds an error label below the question, skipping titles and warnings because they have
        /// no input. When the question sits on the grid's last row, a new row is added first, and
        /// the label always goes on the last row. For example, with rowCount 3 and currentRow 2,
        /// rowCount becomes 4 and the label is placed in row 3.
        /// </summary>
        void AddErrorMessage(QuestionReponse questionReponse, Grid grid, int column, int columnSpan, int currentRow, ref int rowCount)
        {
            if (questionReponse.Question.Type == TypeQuestion.Titre || questionReponse.Question.Type == TypeQuestion.Avertissement)
            {
                return;
            }

            if(currentRow == rowCount - 1)
            {
                rowCount = CreateRow(grid, rowCount);
            }

            var messageErreur = new Label
            {
                Style = _entryMessageErreurStyle,
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(5, 0, 0, 5) : new Thickness(0, 0, 0, 5)
            };

            // Date and numeric or boolean errors take the same width and alignment as their
            // control; other types keep the label's default layout.
            if (questionReponse.Question.Type == TypeQuestion.Date)
            {
                messageErreur.HorizontalOptions = LayoutOptions.Center;
                messageErreur.WidthRequest = _dateEntryWidthRequest;
            }
            else if (questionReponse.Question.Type == TypeQuestion.Entier || questionReponse.Question.Type == TypeQuestion.Booleen)
            {
                messageErreur.HorizontalOptions = LayoutOptions.End;
                messageErreur.WidthRequest = _entryWidthRequest;
            }

            messageErreur.BindingContext = questionReponse.Reponse;
            // The label is shown only while the answer is invalid, and shows that answer's
            // message.
            messageErreur.SetBinding(Label.TextProperty, "MessageErreur");
            messageErreur.SetBinding(IsVisibleProperty, nameof(ValidationSaisieBase.ValeurInvalide));

            // The right and bottom arguments are exclusive bounds, so column + columnSpan gives a
            // span of columnSpan columns over the single last row.
            grid.Children.Add(messageErreur, column, (column + columnSpan), rowCount - 1, rowCount);
        }
    }
}
