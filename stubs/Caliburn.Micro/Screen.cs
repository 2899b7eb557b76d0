// Stand-in for Caliburn.Micro 1.x (not served): Screen and the small interfaces the window manager and
// the binder use to reach it (display name, activation, deactivation, attached views, closing).
// Screen holds no field of a PresentationFramework type, so it loads under Mono (tests).
using System;
using System.Collections.Generic;
using System.Windows;

namespace Caliburn.Micro
{
    public interface IHaveDisplayName
    {
        string DisplayName { get; set; }
    }

    public interface IActivate
    {
        bool IsActive { get; }

        void Activate();
    }

    public interface IDeactivate
    {
        void Deactivate(bool close);
    }

    public interface IClose
    {
        void TryClose();
    }

    /// <summary>
    /// A model that wants to know its views.
    /// </summary>
    public interface IViewAware
    {
        void AttachView(object view, object context = null);

        object GetView(object context = null);
    }

    public interface IScreen : IHaveDisplayName, IActivate, IDeactivate, IClose, System.ComponentModel.INotifyPropertyChanged
    {
    }

    public class Screen : PropertyChangedBase, IScreen, IViewAware
    {
        /// <summary>
        /// Key under which the view attached without a context is kept.
        /// </summary>
        private static readonly object DefaultContext = new object();

        private readonly Dictionary<object, object> _views = new Dictionary<object, object>();
        private string _displayName;
        private bool _isActive;
        private bool _isInitialized;

        public Screen()
        {
            _displayName = GetType().FullName;
        }

        public virtual string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                NotifyOfPropertyChange(() => DisplayName);
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            private set
            {
                _isActive = value;
                NotifyOfPropertyChange(() => IsActive);
            }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        void IActivate.Activate()
        {
            if (IsActive)
            {
                return;
            }
            if (!_isInitialized)
            {
                _isInitialized = true;
                OnInitialize();
            }
            IsActive = true;
            OnActivate();
        }

        void IDeactivate.Deactivate(bool close)
        {
            if (!IsActive && !(close && _isInitialized))
            {
                return;
            }
            IsActive = false;
            OnDeactivate(close);
            if (close)
            {
                _views.Clear();
            }
        }

        /// <summary>
        /// Called once, on the first activation.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Called on each activation (when the window manager shows the screen).
        /// </summary>
        protected virtual void OnActivate()
        {
        }

        /// <summary>
        /// Called when the screen is deactivated; close is true when its window closes.
        /// </summary>
        protected virtual void OnDeactivate(bool close)
        {
        }

        /// <summary>
        /// Called when a view is attached (before it loads).
        /// </summary>
        protected virtual void OnViewAttached(object view, object context)
        {
        }

        /// <summary>
        /// Called when an attached view has loaded.
        /// </summary>
        protected virtual void OnViewLoaded(object view)
        {
        }

        public virtual void AttachView(object view, object context = null)
        {
            _views[context ?? DefaultContext] = view;
            OnViewAttached(view, context);
            View.ExecuteOnLoad(view, () => OnViewLoaded(view));
        }

        public virtual object GetView(object context = null)
        {
            object view;
            _views.TryGetValue(context ?? DefaultContext, out view);
            return view;
        }

        /// <summary>
        /// Closes the window that shows this screen's view.
        /// </summary>
        public virtual void TryClose()
        {
            foreach (var view in _views.Values)
            {
                var window = view as Window ?? (view is DependencyObject ? Window.GetWindow((DependencyObject)view) : null);
                if (window != null)
                {
                    window.Close();
                    return;
                }
            }
        }
    }
}
