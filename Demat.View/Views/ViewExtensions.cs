using System;
using Xamarin.Forms;

namespace Demat.View.Views
{
    /// <summary>
    /// Écriture enchaînée des vues construites en code : liaison d'une propriété et action sur la vue.
    /// </summary>
    public static class ViewExtensions
    {
        /// <summary>
        /// Lie la propriété au chemin donné (sur source, sinon sur le BindingContext) et rend la vue.
        /// </summary>
        public static TView Bind<TView>(this TView view, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, object source = null) where TView : BindableObject
        {
            view.SetBinding(targetProperty, new Binding(path, mode, source: source));
            return view;
        }

        /// <summary>
        /// Applique l'action à la vue et rend la vue.
        /// </summary>
        public static TView Invoke<TView>(this TView view, Action<TView> action) where TView : BindableObject
        {
            action?.Invoke(view);
            return view;
        }
    }
}
