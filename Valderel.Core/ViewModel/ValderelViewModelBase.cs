/*
 * Base view model that tracks which views currently show it and which async tasks it runs. Views
 * report through OnViewReady and OnViewClosed, IsVisible is true while at least one view is held,
 * and IsVisibleChanged fires only when that flips. Tasks from RegisterAsyncTask queue in order,
 * the head becomes CurrentAsyncTask, and its IsForegroundAndBusy is mirrored into
 * IsCurrentAsyncTaskForegroundAndBusy through a PropertyChanged subscription that moves whenever
 * the current task changes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Valderel.Core.Async;
using Valderel.Core.Dao;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Valderel.Core.ViewModel
{
    public class ValderelViewModelBase : ViewModelBase, IAsyncTaskCaller
    {
        public event EventHandler<EventArgs> IsVisibleChanged;
        /// <summary>
        /// Views in the order they became ready, where the last entry is CurrentView and
        /// OnViewReady keeps duplicates out.
        /// </summary>
        private List<IView> _currentViews = new List<IView>();

        public ValderelViewModelBase()
        {
            // In design mode no services are resolved, so DataService and NavigationService stay
            // null there.
            if (!IsInDesignModeStatic)
            {
                NavigationService = SimpleIoc.Default.GetInstance<INavigationService>();
                DataService = SimpleIoc.Default.GetInstance<IDataService>();
            }
            CurrentAsyncTasks = new List<IAsyncTask>();
            // A fresh GUID per instance, which ViewModelInstanceLocator.GetViewModelInstance
            // matches against to find this view model.
            Key = Guid.NewGuid().ToString();
        }

        public string Key { get; set; }

        public IDataService DataService { get; private set; }
        public INavigationService NavigationService { get; private set; }

        private IAsyncTask _currentAsyncTask;
        public IAsyncTask CurrentAsyncTask
        {
            get { return _currentAsyncTask; }
            private set
            {
                var oldTask = _currentAsyncTask;
                // The old task is captured before Set overwrites the field, and Set returns true
                // only on a real change, so handlers are moved only then.
                if (Set(ref _currentAsyncTask, value))
                {
                    if (oldTask != null) oldTask.PropertyChanged -= OnCurrentAsyncTaskPropertyChanged;
                    if (_currentAsyncTask != null) _currentAsyncTask.PropertyChanged += OnCurrentAsyncTaskPropertyChanged;
                    // Resyncs the flag at once because the new task may already be busy before it
                    // raises any change, and a null task gives false.
                    IsCurrentAsyncTaskForegroundAndBusy = _currentAsyncTask?.IsForegroundAndBusy ?? false;
                }
            }
        }

        private bool _isCurrentAsyncTaskForegroundAndBusy;
        public bool IsCurrentAsyncTaskForegroundAndBusy
        {
            get { return _isCurrentAsyncTaskForegroundAndBusy; }
            private set
            {
                Set(ref _isCurrentAsyncTaskForegroundAndBusy, value);
            }
        }

        /// <summary>
        /// Registered tasks in arrival order, whose head is the current task, and this list is also
        /// the lock object for register and unregister.
        /// </summary>
        private List<IAsyncTask> CurrentAsyncTasks { get; set; }

        protected IView CurrentView
        {
            get
            {
                // The most recently readied view that is still open, or null when none is open.
                return _currentViews.Count == 0 ? null : _currentViews[_currentViews.Count - 1];
            }
        }

        public bool IsVisible
        {
            get
            {
                return _currentViews.Count > 0;
            }
        }

        public virtual void OnViewOpened(IView view)
        {
            //Do not initialize your code here, more info: http://forum.mvvmlight.net/viewtopic.php?f=3&t=737#p2644
            //View Inflation and Databinding is not complete, You may listen the OnViewReady event from your View Manually.
        }

        /// <summary>
        /// A view already held is ignored. With no views, adding one flips IsVisible from false to
        /// true and raises IsVisibleChanged, while adding a second raises nothing.
        /// </summary>
        public virtual void OnViewReady(IView view)
        {
            if (!_currentViews.Contains(view))
            {
                var oldValue = IsVisible;
                _currentViews.Add(view);
                if (IsVisible != oldValue)
                {
                    IsVisibleChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Removing a view that is not held changes nothing, and the event fires only when the last
        /// view closes.
        /// </summary>
        public virtual void OnViewClosed(IView view)
        {
            var oldValue = IsVisible;
            _currentViews.Remove(view);
            if (IsVisible != oldValue)
            {
                IsVisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsViewOpened(IView view)
        {
            return _currentViews.Contains(view);
        }

        public virtual void SaveState(IDictionary<string, object> state)
        {
        }

        public virtual void LoadState(IDictionary<string, object> state)
        {
        }

        public void RegisterAsyncTask(IAsyncTask task)
        {
            lock (CurrentAsyncTasks)
            {
                CurrentAsyncTasks.Add(task);
                // Only the first task becomes current, and later ones wait until the ones before
                // them are unregistered.
                if (CurrentAsyncTasks.Count == 1)
                {
                    CurrentAsyncTask = task;
                }
            }
        }

        public void UnregisterAsyncTask(IAsyncTask task)
        {
            lock (CurrentAsyncTasks)
            {
                CurrentAsyncTasks.Remove(task);
                // With A and B registered and A current, unregistering A makes B current and
                // unregistering B then sets null. Unregistering a task other than the head
                // reassigns the same head, which Set treats as no change.
                if (CurrentAsyncTasks.Count == 0)
                {
                    CurrentAsyncTask = null;
                }
                else
                {
                    CurrentAsyncTask = CurrentAsyncTasks[0];
                }
            }
        }

        private void OnCurrentAsyncTaskPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IAsyncTask.IsForegroundAndBusy))
            {
                // Reads the field rather than sender, since the setter keeps only the current task
                // subscribed.
                IsCurrentAsyncTaskForegroundAndBusy = _currentAsyncTask.IsForegroundAndBusy;
            }
        }
    }

    /// <summary>
    /// Hides CurrentView with a typed cast, which fails if the current view is not a T.
    /// </summary>
    public class ValderelViewModelBase<T> : ValderelViewModelBase
        where T : IView
    {
        protected new T CurrentView
        {
            get
            {
                return (T)base.CurrentView;
            }
        }
    }
}
