/*
 * Static helpers for Xamarin.Forms views that cover device services, screen size in
 * device-independent units, searches up and down the visual tree, orientation and a tap animation.
 * The device services are fetched on first use and cached in static fields: IDevice comes from the
 * XLabs Resolver and IDeviceInfo from the MvvmLight SimpleIoc. The matching registrations must
 * therefore exist before any member that reads them is used. Downward searches follow layout
 * children and, for pages, their content, detail or current page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Platform.Device;
using System.Collections;
using Valderel.Core.Async;
using XLabs.Ioc;
using GalaSoft.MvvmLight.Ioc;
using Valderel.Core.Forms.Interfaces;

namespace Valderel.Core.Forms.Controls
{
    public static class ElementExtensions
    {

        /// <summary>
        /// A single lock instance, shared by every caller through this static property.
        /// </summary>
        public static AsyncLock ExpensiveTaskLock { get; } = new AsyncLock(false);
        private static IDevice _device = null;
        private static IDeviceInfo _deviceInfo = null;

        public static IDevice Device
        {
            get
            {
                if (_device == null)
                {
                    // The service is cached only once the resolve returns non-null, so a null
                    // result makes the next access resolve again.
                    _device = Resolver.Resolve<IDevice>();
                }

                return _device;
            }
        }

        public static IDeviceInfo DeviceInfo
        {
            get
            {
                if (_deviceInfo == null)
                {
                    _deviceInfo = SimpleIoc.Default.GetInstance<IDeviceInfo>();
                }

                return _deviceInfo;
            }
        }

        public static double ScreenWidth
        {
            get
            {
                // Takes the shorter display side, so the value is the portrait width whatever the
                // orientation; for example, 1920x1080 pixels at scale 3 gives 360.
                return FromPixel(Math.Min(Device.Display.Width, Device.Display.Height));
            }
        }

        public static double ScreenHeight
        {
            get
            {
                // Takes the longer side, so 1920x1080 pixels at scale 3 gives 640 in either
                // orientation.
                return FromPixel(Math.Max(Device.Display.Width, Device.Display.Height));
            }
        }

        /// <summary>
        /// Walks from the element itself up through Parent, so an element that is already a T is
        /// returned as is. Reaching the root without a match, or passing null, yields null.
        /// </summary>
        public static T GetParent<T>(this Element element) where T : Element
        {

            Element current = element;

            while (!(current is T))
            {
                if (current == null)
                {
                    return default(T);
                }

                current = current.Parent;
            }

            return (T)current;

        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first T found, starting with the element
        /// itself. Layouts are searched through their children in order; otherwise a ContentPage,
        /// MasterDetailPage or NavigationPage continues into its Content, Detail or CurrentPage. A
        /// null element, including a page whose content is null, yields null, because every test
        /// here fails on null and the method falls through to default.
        /// </summary>
        public static T GetChild<T>(this Element element) where T : Element
        {
            if (element is T)
            {
                return (T)element;
            }

            var layout = element as ILayoutController;
            if (layout != null)
            {
                foreach (Element child in layout.Children)
                {
                    T result = child.GetChild<T>();
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            else if (element is ContentPage)
            {
                return ((ContentPage)element).Content.GetChild<T>();
            }
            else if (element is MasterDetailPage)
            {
                return ((MasterDetailPage)element).Detail.GetChild<T>();
            }
            else if (element is NavigationPage)
            {
                return ((NavigationPage)element).CurrentPage.GetChild<T>();
            }

            return default(T);
        }

        /// <summary>
        /// Lazy iterator over every T in the tree, with the element itself first. Unlike GetChild,
        /// it keeps descending after a match, so nested T instances are all yielded. The parameter
        /// is object and T only has to be a class, so interfaces can be searched for.
        /// </summary>
        public static IEnumerable<T> GetChildren<T>(this object element) where T : class
        {

            if (element is T)
            {
                yield return (T)element;
            }

            // A slide view shows either its template or its empty label as Content. When the label
            // is shown, the template is outside the tree, so it is walked here. When the template
            // is the Content, it is left to the layout walk below so that it is not yielded twice.
            var asSlideView = element as ValderelSlideView;
            if (asSlideView != null && asSlideView.ItemTemplate != asSlideView.Content)
            {
                foreach (T child in asSlideView.ItemTemplate.GetChildren<T>())
                {
                    yield return child;
                }
            }

            var layout = element as ILayoutController;
            if (layout != null)
            {
                foreach (Element child in layout.Children)
                {
                    foreach (T item in child.GetChildren<T>())
                    {
                        yield return item;
                    }
                }
            }
            else if (element is ContentPage)
            {
                foreach (T child in ((ContentPage)element).Content.GetChildren<T>())
                {
                    yield return child;
                }
            }
            else if (element is MasterDetailPage)
            {
                foreach (T child in ((MasterDetailPage)element).Detail.GetChildren<T>())
                {
                    yield return child;
                }
            }
            else if (element is NavigationPage)
            {
                foreach (T child in ((NavigationPage)element).CurrentPage.GetChildren<T>())
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Converts physical pixels to device-independent units by dividing by the display scale;
        /// for example, 1080 pixels at scale 2.5 gives 432.
        /// </summary>
        public static double FromPixel(int pixels)
        {
            return ((double)pixels / Device.Display.Scale);
        }

        /// <summary>
        /// Only Landscape counts, so other orientation values give false. Any exception while
        /// reading the orientation is reported as landscape.
        /// </summary>
        public static bool IsInLandscape()
        {
            try
            {
                return DeviceInfo.GetOrientation() == DeviceOrientations.Landscape;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Plays the click sound, then shrinks the element to 95% over 50 ms and restores it over
        /// another 50 ms. Awaiting the task waits for both steps, about 100 ms.
        /// </summary>
        public static async Task PlayActionAnimation(this VisualElement element)
        {

            DeviceInfo.PlayClickSound();

            await element.ScaleTo(0.95, 50);
            await element.ScaleTo(1.0, 50);
        }
    }
}
