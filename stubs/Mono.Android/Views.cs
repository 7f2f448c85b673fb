// Stand-in de Mono.Android : vues et contrôles (Android.Views, Android.Widget, Android.Text), sans dessin à l'écran ;
// membres appelés seulement.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        Top = 48,
        CenterHorizontal = 1
    }

    /// <summary>Vue : état, fond, marges et évènements ; rien n'est dessiné.</summary>
    public class View : Java.Lang.Object
    {
        private IOnClickListener _clickListener;
        private IOnLongClickListener _longClickListener;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context.Resources;

        public int Id { get; set; } = -1;

        /// <summary>
        /// WindowToken is always null in this stub, whereas Android gives an attached view the
        /// token of its window.
        /// </summary>
        public OS.IBinder WindowToken => null;

        public bool IsFocused { get; private set; }

        /// <summary>
        /// HasFocus here reflects only the view's own focus; on Android it is also true when any
        /// descendant holds focus.
        /// </summary>
        public bool HasFocus => IsFocused;

        public Drawable Background { get; set; }

        public ColorStateList BackgroundTintList { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Focusable { get; set; } = true;

        public bool FocusableInTouchMode { get; set; } = true;

        public bool Clickable { get; set; }

        public ViewStates Visibility { get; set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public event EventHandler Click;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public void SetOnClickListener(IOnClickListener listener) => _clickListener = listener;

        public void SetOnLongClickListener(IOnLongClickListener listener) => _longClickListener = listener;

        /// <summary>Un appui sur la vue.</summary>
        public bool PerformClick()
        {
            _clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return _clickListener != null || Click != null;
        }

        public bool PerformLongClick() => _longClickListener?.OnLongClick(this) ?? false;

        /// <summary>
        /// RequestFocus always succeeds here, whatever Focusable, Enabled or Visibility say, and
        /// other views keep their focus. On Android the call returns false for a view that cannot
        /// take focus, and moving focus clears it from the view that had it.
        /// </summary>
        public bool RequestFocus()
        {
            SetFocused(true);
            return true;
        }

        public void ClearFocus() => SetFocused(false);

        private void SetFocused(bool value)
        {
            if (IsFocused == value)
                return;
            IsFocused = value;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(value));
        }

        /// <summary>
        /// RequestLayout and Invalidate do nothing in this stub; on Android they schedule a layout
        /// pass and a redraw.
        /// </summary>
        public void RequestLayout()
        {
        }

        public void Invalidate()
        {
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;

        /// <summary>La vue entre dans la fenêtre (l'hôte l'appelle quand il l'affiche).</summary>
        public void DispatchAttachedToWindow() => OnAttachedToWindow();

        /// <summary>La vue sort de la fenêtre (l'hôte l'appelle quand il la retire).</summary>
        public void DispatchDetachedFromWindow() => OnDetachedFromWindow();

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual void OnWindowVisibilityChanged(ViewStates visibility)
        {
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }
    }

    /// <summary>Vue qui contient d'autres vues.</summary>
    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child) => _children.Add(child);

        public override View FindViewById(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in _children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    /// <summary>Écran de l'appareil.</summary>
    public class Display : Java.Lang.Object
    {
        private readonly Util.DisplayMetrics _metrics;

        internal Display(Util.DisplayMetrics metrics)
        {
            _metrics = metrics;
        }

        public void GetSize(Point outSize)
        {
            outSize.X = _metrics.WidthPixels;
            outSize.Y = _metrics.HeightPixels;
        }
    }

    public interface IWindowManager : Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public WindowManager(Util.DisplayMetrics metrics)
        {
            DefaultDisplay = new Display(metrics);
        }

        public Display DefaultDisplay { get; }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0
    }

    /// <summary>Clavier virtuel : il n'y en a pas ici.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Both methods always return false and no keyboard appears or hides, unlike Android, where
        /// the input method is asked to show or hide the soft keyboard.
        /// </summary>
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags) => false;

        public bool ShowSoftInput(View view, ShowFlags flags) => false;
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        ClassDatetime = 4,
        DatetimeVariationDate = 16,
        TextFlagCapSentences = 16384,
        TextFlagMultiLine = 131072,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public interface IEditable : ISpanned
    {
    }

    /// <summary>Suit les changements du texte d'une vue.</summary>
    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);

        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);

        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    /// <summary>Texte avec des marques de style.</summary>
    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        private readonly System.Text.StringBuilder _text = new System.Text.StringBuilder();

        public SpannableStringBuilder()
        {
        }

        public SpannableStringBuilder(string text)
        {
            _text.Append(text);
        }

        public SpannableStringBuilder Insert(int where, string text)
        {
            _text.Insert(where, text);
            return this;
        }

        /// <summary>
        /// SetSpan records nothing here, so spans change nothing; on Android the span is attached
        /// to the text range and styles it.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public int Length() => _text.Length;

        public override string ToString() => _text.ToString();
    }

    public static class Html
    {
        /// <summary>Texte d'un fragment HTML : balises ôtées, &lt;br&gt; et paragraphes en sauts de ligne.</summary>
        public static ISpanned FromHtml(string source)
        {
            // This stub yields plain text only; Android's FromHtml keeps tags such as bold or font
            // colour as styling spans on the result.
            var text = System.Text.RegularExpressions.Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", "");
            return new SpannableStringBuilder(System.Net.WebUtility.HtmlDecode(text));
        }
    }
}

namespace Android.Text.Style
{
    public class BackgroundColorSpan : Java.Lang.Object
    {
        public BackgroundColorSpan(Color color)
        {
        }
    }

    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Color color)
        {
        }
    }
}

namespace Android.Widget
{
    /// <summary>Vue de texte.</summary>
    public class TextView : View
    {
        private readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();
        private string _text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public string Text
        {
            get => _text;
            set => SetText(new Java.Lang.String(value), BufferType.Normal);
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public Views.InputMethods.ImeAction ImeOptions { get; set; }

        public Views.GravityFlags Gravity { get; set; }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public float TextSize { get; set; } = 14;

        public string Hint { get; set; }

        public ColorStateList HintTextColors { get; private set; } = ColorStateList.ValueOf(Color.Gray);

        public Color ShadowColor { get; } = Color.Transparent;

        public void SetText(Java.Lang.ICharSequence text, BufferType type)
        {
            var before = new Java.Lang.String(_text);
            var value = text?.ToString() ?? string.Empty;
            // Setting text equal to the current text returns here without telling anyone;
            // Android's setText notifies watchers and TextChanged handlers even then.
            if (value == _text)
                return;
            foreach (var watcher in _watchers.ToArray())
                watcher.BeforeTextChanged(before, 0, before.Length(), value.Length);
            _text = value;
            var after = new SpannableStringBuilder(value);
            foreach (var watcher in _watchers.ToArray())
                watcher.OnTextChanged(after, 0, before.Length(), value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(value));
            foreach (var watcher in _watchers.ToArray())
                watcher.AfterTextChanged(after);
        }

        /// <summary>
        /// Both SetTextColor overloads ignore their argument here, while Android changes the colour
        /// of the drawn text.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        public void SetTextColor(ColorStateList colors)
        {
        }

        public void SetHintTextColor(ColorStateList colors) => HintTextColors = colors;

        public void SetSingleLine()
        {
        }

        public void SetSingleLine(bool singleLine)
        {
        }

        public void SetSelectAllOnFocus(bool selectAllOnFocus)
        {
        }

        public void SetHorizontallyScrolling(bool whether)
        {
        }

        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);

        /// <summary>Appui sur la touche d'action du clavier.</summary>
        public void OnEditorAction(Views.InputMethods.ImeAction action) => EditorAction?.Invoke(this, new EditorActionEventArgs(action));

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1
        }

        public class TextChangedEventArgs : EventArgs
        {
            public TextChangedEventArgs(string text)
            {
                Text = text;
            }

            public IEnumerable<char> Text { get; }
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(Views.InputMethods.ImeAction actionId)
            {
                ActionId = actionId;
            }

            public Views.InputMethods.ImeAction ActionId { get; }

            public bool Handled { get; set; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public void SetSelection(int index)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Drawable ThumbDrawable { get; } = new ColorDrawable(Color.White);
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        public Bitmap Bitmap { get; private set; }

        public void SetImageBitmap(Bitmap bm) => Bitmap = bm;

        /// <summary>
        /// The resource id is ignored and an empty Drawable is stored; Android loads the image of
        /// that resource.
        /// </summary>
        public void SetImageResource(int resId) => Drawable = new Drawable();

        public void SetScaleType(ScaleType scaleType)
        {
        }

        public enum ScaleType
        {
            Center = 5
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
    }

    public enum LayoutRules
    {
        AlignTop = 6,
        AlignParentRight = 11,
        AlignParentTop = 10
    }

    public class RelativeLayout : Views.ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : Views.ViewGroup.LayoutParams
        {
            private readonly List<(LayoutRules, int)> _rules = new List<(LayoutRules, int)>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public int RightMargin { get; set; }

            public void AddRule(LayoutRules verb) => _rules.Add((verb, -1));

            public void AddRule(LayoutRules verb, int subject) => _rules.Add((verb, subject));
        }
    }

    public class LinearLayout : Views.ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class ListView : Views.ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }

        public bool FastScrollEnabled { get; set; }
    }

    public class SearchView : LinearLayout
    {
        /// <summary>Comme sur Android : la loupe et la plaque de saisie (search_mag_icon, search_plate).</summary>
        public SearchView(Context context) : base(context)
        {
            var icon = new ImageView(context) { Id = Resource.Id.SearchMagIcon };
            icon.SetImageResource(Resource.Id.SearchMagIcon);
            AddView(icon);
            AddView(new LinearLayout(context) { Id = Resource.Id.SearchPlate, Background = new Drawable() });
        }

        public InputTypes InputType { get; private set; }

        public void SetInputType(InputTypes type) => InputType = type;
    }

    public class TimePicker : Views.ViewGroup
    {
        public TimePicker(Context context) : base(context)
        {
        }
    }

    public class DatePicker : Views.ViewGroup
    {
        public DatePicker(Context context) : base(context)
        {
        }
    }

    /// <summary>Source d'éléments d'une liste.</summary>
    public interface ISpinnerAdapter
    {
        int Count { get; }
    }

    /// <summary>Adaptateur d'une liste d'objets affichés par leur texte.</summary>
    public class ArrayAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        private readonly List<object> _items = new List<object>();

        /// <summary>
        /// The context and the resource id are ignored in this stub, whereas Android uses that
        /// layout to build each row's view.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            if (objects != null)
                foreach (var item in objects)
                    _items.Add(item);
        }

        public int Count => _items.Count;

        public object GetItem(int position) => _items[position];
    }

    public abstract class AdapterView : Views.ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    /// <summary>Liste déroulante.</summary>
    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context)
        {
        }

        public ISpinnerAdapter Adapter { get; set; }

        public int SelectedItemPosition { get; private set; } = -1;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// ItemSelected is raised at once inside SetSelection here; on Android the listener runs
        /// later, after the next layout pass.
        /// </summary>
        public void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
        }
    }
}
