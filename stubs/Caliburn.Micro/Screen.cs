// Stand-in for Caliburn.Micro 1.x (not served): Screen and the small interfaces the window manager and
// the binder use to reach it (deactivation when its window closes, attached views).
// Screen holds no field of a PresentationFramework type, so it loads under Mono (tests).

namespace Caliburn.Micro
{
    public interface IDeactivate
    {
        void Deactivate(bool close);
    }

    /// <summary>
    /// A model that wants to know its views.
    /// </summary>
    public interface IViewAware
    {
        void AttachView(object view);
    }

    public class Screen : PropertyChangedBase, IDeactivate, IViewAware
    {
        private string _displayName;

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

        void IDeactivate.Deactivate(bool close)
        {
            OnDeactivate(close);
        }

        /// <summary>
        /// Called when the screen is deactivated; close is true when its window closes.
        /// </summary>
        protected virtual void OnDeactivate(bool close)
        {
        }

        /// <summary>
        /// Called when an attached view has loaded.
        /// </summary>
        protected virtual void OnViewLoaded(object view)
        {
        }

        public virtual void AttachView(object view)
        {
            View.ExecuteOnLoad(view, () => OnViewLoaded(view));
        }
    }
}
