/*
 * Holds a geographic position as a two-way bindable property, alongside flags for a drive button
 * and for letting the user set the position, and formats that position as text. The parent page is
 * looked up once and cached, and if its binding context implements IAsyncTaskCaller, that is
 * cached as the task caller. GetCurrentPosition asks the user to confirm, registers a task with
 * the caller while the geolocator lookup runs, writes the result to Position, and reports an
 * unavailable geolocator or any exception through MessageService.
 */
using Valderel.Core.Async;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Navigation;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelPositionEditor : View
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create("Position", typeof(Position), typeof(ValderelPositionEditor), default(Position), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty ShowDriveButtonProperty = BindableProperty.Create("ShowDriveButton", typeof(bool), typeof(ValderelPositionEditor), false, defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty AllowSetPositionProperty = BindableProperty.Create("AllowSetPosition", typeof(bool), typeof(ValderelPositionEditor), true, defaultBindingMode: BindingMode.OneWay);

        private IAsyncTaskCaller _asyncTaskCaller;

        private Page _parentPage;

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public bool ShowDriveButton
        {
            get { return (bool)GetValue(ShowDriveButtonProperty); }
            set { SetValue(ShowDriveButtonProperty, value); }
        }

        public bool AllowSetPosition
        {
            get { return (bool)GetValue(AllowSetPositionProperty); }
            set { SetValue(AllowSetPositionProperty, value); }
        }

        public string Text
        {
            get
            {
                if (Position != null)
                {
                    // Invariant culture keeps the dot as decimal separator so the comma separator
                    // stays unambiguous; g6 keeps six significant digits, e.g. 48.856613 and
                    // 2.352222 give "48.8566, 2.35222".
                    return string.Format(CultureInfo.InvariantCulture, "{0:g6}, {1:g6}", Position.Latitude, Position.Longitude);
                }
                else
                {
                    return FormsResources.NonDefini;
                }
            }            
        }

        public IAsyncTaskCaller AsyncTaskCaller
        {
            get
            {
                // Cached once found; while still null the lookup is retried on each access, so a
                // call made before the control sits under a page returns null without preventing
                // later lookups.
                if (_asyncTaskCaller == null && ParentPage != null)
                {
                    _asyncTaskCaller = ParentPage.BindingContext as IAsyncTaskCaller;
                }
                return _asyncTaskCaller;
            }
        }

        private Page ParentPage
        {
            get
            {
                // After the first successful lookup the page is kept, even if the control is later
                // moved elsewhere.
                if (_parentPage == null)
                {
                    _parentPage = this.GetParent<Page>();
                }
                return _parentPage;
            }
        }

        public void ShowMap()
        {

        }

        public void DriveTo()
        {

        }

        public async void GetCurrentPosition()
        {
            var answer = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, FormsResources.ConfirmationRecherchePositionActuelle);
            if (answer == QuestionResult.Yes)
            {
                // When no caller is available the position lookup still runs, just without
                // registering a task.
                var task = AsyncTaskCaller != null ? new GenericAsyncTask(GenericAsyncTaskType.Task, true) : null;

                if (task != null)
                {
                    AsyncTaskCaller.RegisterAsyncTask(task);
                }
                try
                {
                    // The inner finally unregisters the task before the outer catch runs, so the
                    // task is already released when an error message is shown.
                    try
                    {
                        IGeolocator locator = CrossGeolocator.Current;

                        if (locator.IsGeolocationAvailable)
                        {
                            // Waits at most 10000 ms (ten seconds) for a fix; the returned value
                            // is pushed through the two-way Position binding.
                            Position position = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(10000));
                            Position = position;
                        }
                        else
                        {
                            await MessageService.Instance.DisplayInfoMessageAsync(FormsResources.GeolocalisationNonDisponible);
                        }
                    }
                    finally
                    {
                        if (task != null)
                        {
                            AsyncTaskCaller.UnregisterAsyncTask(task);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown by the geolocator calls or by the info message ends up
                    // here and is shown to the user instead of escaping the async void method.
                    await MessageService.Instance.DisplayErrorMessageAsync(ex);
                }
            }
        }
    }
}
