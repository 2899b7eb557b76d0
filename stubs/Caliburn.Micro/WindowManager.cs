// Stand-in for Caliburn.Micro 1.x (not served): IWindowManager and WindowManager. A model's view is found
// by name, bound, and shown in a window (a view that is a Window as itself); the model is deactivated with
// close = true when its window closes.
using System.Collections.Generic;
using System.Windows;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }

    public class WindowManager : IWindowManager
    {
        public virtual void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            CreateWindow(rootModel).Show();
        }

        /// <summary>
        /// Locates and binds the model's view, puts it in a window and ties the model's deactivation to
        /// the window.
        /// </summary>
        private Window CreateWindow(object rootModel)
        {
            var view = EnsureWindow(ViewLocator.LocateForModel(rootModel));
            ViewModelBinder.Bind(rootModel, view);
            Conduct(rootModel, view);
            return view;
        }

        /// <summary>
        /// The view itself when it is a window, else a new window holding it.
        /// </summary>
        private Window EnsureWindow(object view)
        {
            var window = view as Window;
            if (window == null)
            {
                window = new Window
                {
                    Content = view,
                    SizeToContent = SizeToContent.WidthAndHeight
                };
            }
            return window;
        }

        /// <summary>
        /// Deactivates the model (close = true) when the window closes.
        /// </summary>
        private void Conduct(object model, Window window)
        {
            var deactivatable = model as IDeactivate;
            if (deactivatable != null)
            {
                System.EventHandler closed = null;
                closed = (s, e) =>
                {
                    window.Closed -= closed;
                    deactivatable.Deactivate(true);
                };
                window.Closed += closed;
            }
        }
    }
}
