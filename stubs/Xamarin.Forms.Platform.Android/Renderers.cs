// Stand-in de Xamarin.Forms.Platform.Android : bases des renderers (une vue Android par élément, sans dessin ; chaque
// enfant d'un élément reçoit le renderer exporté pour son type), effets ; membres appelés seulement.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>Changement de l'élément d'un renderer.</summary>
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; }

        public TElement OldElement { get; }
    }

    /// <summary>Renderer d'un élément visuel.</summary>
    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    /// <summary>Création des renderers.</summary>
    public static class Platform
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>Renderer qui suit l'élément, ou null.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => Renderers.TryGetValue(bindable, out var renderer) ? renderer : null;

        internal static void SetRenderer(VisualElement bindable, IVisualElementRenderer renderer) => Renderers.AddOrUpdate(bindable, renderer);

        /// <summary>Renderer exporté pour le type de l'élément (ou un de ses types de base), sinon DefaultRenderer.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.Registered.GetHandlerType(element.GetType()) ?? typeof(DefaultRenderer);
            var ctor = type.GetConstructor(new[] { typeof(Context) });
            var renderer = (IVisualElementRenderer)(ctor != null ? ctor.Invoke(new object[] { context }) : Activator.CreateInstance(type));
            renderer.SetElement(element);
            return renderer;
        }
    }

    /// <summary>Renderer d'un élément visuel : une vue Android qui suit l'élément ; ses enfants (hors pages) reçoivent
    /// leur renderer quand AutoPackage est vrai.</summary>
    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        private readonly Dictionary<Element, AView> _children = new Dictionary<Element, AView>();

        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        protected bool AutoPackage { get; set; } = true;

        /// <summary>Attache le renderer à un élément.</summary>
        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
                oldElement.ChildAdded -= OnChildAdded;
                oldElement.ChildRemoved -= OnChildRemoved;
            }
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnElementPropertyChanged;
                Platform.SetRenderer(Element, this);
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
            EffectUtilities.RegisterEffectControlProvider(this, oldElement, Element);
            if (AutoPackage && Element != null)
            {
                Element.ChildAdded += OnChildAdded;
                Element.ChildRemoved += OnChildRemoved;
                foreach (var child in ((IElementController)Element).LogicalChildren.ToList())
                    AddChild(child);
            }
        }

        /// <summary>Vue native de l'élément : le contrôle s'il y en a un, sinon le renderer.</summary>
        internal virtual AView NativeView => this;

        /// <summary>Un effet de la plateforme reçoit le renderer et le contrôle.</summary>
        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(NativeView);
            }
        }

        private void OnChildAdded(object sender, ElementEventArgs e) => AddChild(e.Element);

        /// <summary>
        /// Only forgets the child here; its view stays in this group and its renderer is not
        /// disposed, whereas Xamarin.Forms removes and disposes it.
        /// </summary>
        private void OnChildRemoved(object sender, ElementEventArgs e) => _children.Remove(e.Element);

        private void AddChild(Element child)
        {
            if (child is VisualElement visual && !(child is Page) && !_children.ContainsKey(child))
            {
                var renderer = (AView)Platform.CreateRendererWithContext(visual, Context);
                _children[child] = renderer;
                AddView(renderer);
            }
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
            // Only unhooks the property handler here; Xamarin.Forms also disposes the child
            // renderers.
            base.Dispose(disposing);
        }
    }

    /// <summary>Renderer d'une vue qui porte un contrôle Android.</summary>
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        internal override AView NativeView => (AView)Control ?? this;

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        /// <summary>Crée le contrôle s'il manque.</summary>
        protected void EnsureControl(Func<TNativeView> create)
        {
            if (Control == null && Element != null)
                SetNativeControl(create());
        }
    }

    /// <summary>Zone de saisie Forms.</summary>
    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(Context context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // The text is copied only when the control is made, and no renderer here follows later
            // changes, unlike Xamarin.Forms, which updates the control on each property change.
            EnsureControl(() => new FormsEditText(Context) { Text = e.NewElement.Text });
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new FormsEditText(Context) { Text = e.NewElement.Text });
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ButtonRenderer(Context) instead.")]
        public ButtonRenderer() : this(Forms.Context)
        {
        }

        public ButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.Button(Context) { Text = e.NewElement.Text });
        }
    }

    public class SwitchRenderer : ViewRenderer<Switch, global::Android.Widget.Switch>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use SwitchRenderer(Context) instead.")]
        public SwitchRenderer() : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.Switch(Context) { Checked = e.NewElement.IsToggled });
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use LabelRenderer(Context) instead.")]
        public LabelRenderer() : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.TextView(Context) { Text = e.NewElement.Text });
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use DatePickerRenderer(Context) instead.")]
        public DatePickerRenderer() : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.EditText(Context) { Text = e.NewElement.Date.ToString(e.NewElement.Format) });
        }
    }

    public class TimePickerRenderer : ViewRenderer<TimePicker, global::Android.Widget.EditText>, global::Android.App.TimePickerDialog.IOnTimeSetListener
    {
        public TimePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.EditText(Context) { Text = DateTime.Today.Add(e.NewElement.Time).ToString(e.NewElement.Format) });
        }

        void global::Android.App.TimePickerDialog.IOnTimeSetListener.OnTimeSet(global::Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            Element.Time = new TimeSpan(hourOfDay, minute, 0);
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
    {
        public SearchBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.SearchView(Context));
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.ListView(Context));
        }
    }

    /// <summary>Renderer d'une TableView : une liste Android alimentée par un modèle.</summary>
    public class TableViewRenderer : ViewRenderer<TableView, global::Android.Widget.ListView>
    {
        public TableViewRenderer(Context context) : base(context)
        {
        }

        internal TableViewModelRenderer Model { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.ListView(Context));
            if (e.NewElement != null)
                Model = GetModelRenderer(Control, e.NewElement);
        }

        protected virtual TableViewModelRenderer GetModelRenderer(global::Android.Widget.ListView listView, TableView view) => new TableViewModelRenderer(Context, listView, view);
    }

    /// <summary>Modèle d'une TableView : une ligne par cellule.</summary>
    public class TableViewModelRenderer : Java.Lang.Object
    {
        protected readonly Context Context;
        private readonly TableView _view;

        public TableViewModelRenderer(Context context, global::Android.Widget.ListView listView, TableView view)
        {
            Context = context;
            _view = view;
        }

        /// <summary>Ligne d'une cellule : [[icône, [titre, détail]], séparateur].</summary>
        public virtual AView GetView(int position, AView convertView, AViewGroup parent)
        {
            // A new row is built on every call and convertView is never reused, unlike
            // Xamarin.Forms, which reuses it.
            var cell = GetCellForPosition(position);
            var row = new global::Android.Widget.LinearLayout(Context);
            var content = new global::Android.Widget.LinearLayout(Context);
            var texts = new global::Android.Widget.LinearLayout(Context);
            texts.AddView(new global::Android.Widget.TextView(Context) { Text = (cell as TextCell)?.Text });
            texts.AddView(new global::Android.Widget.TextView(Context) { Text = (cell as TextCell)?.Detail });
            content.AddView(new global::Android.Widget.ImageView(Context));
            content.AddView(texts);
            row.AddView(content);
            row.AddView(new AView(Context));
            return row;
        }

        protected virtual Cell GetCellForPosition(int position)
        {
            foreach (var section in _view.Root)
            {
                if (position < section.Count)
                    return section[position];
                position -= section.Count;
            }
            return null;
        }
    }

    /// <summary>Renderer des éléments sans renderer exporté (mises en page, images...).</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context)
        {
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context)
        {
        }
    }

    /// <summary>Effet Android : Container est la vue du renderer, Control son contrôle.</summary>
    public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView>
    {
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            EnsureControl(() => new global::Android.Widget.EditText(Context) { Text = e.NewElement.SelectedItem?.ToString() });
        }
    }
}
