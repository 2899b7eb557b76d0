// Stand-in for Caliburn.Micro 1.x (not served): IWindowManager and WindowManager. A model's view is found
// by name, bound, and shown in a window (a view that is a Window as itself); the model is activated when
// shown and deactivated with close = true when its window closes.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null);

        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }

    public class WindowManager : IWindowManager
    {
        public virtual bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            return CreateWindow(rootModel, true, context, settings).ShowDialog();
        }

        public virtual void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            CreateWindow(rootModel, false, context, settings).Show();
        }

        /// <summary>
        /// Locates and binds the model's view, puts it in a window, applies the settings and ties the
        /// model's activation to the window.
        /// </summary>
        protected virtual Window CreateWindow(object rootModel, bool isDialog, object context, IDictionary<string, object> settings)
        {
            var view = EnsureWindow(rootModel, ViewLocator.LocateForModel(rootModel, null, context), isDialog);
            ViewModelBinder.Bind(rootModel, view, context);

            var haveDisplayName = rootModel as IHaveDisplayName;
            if (haveDisplayName != null && BindingOperations.GetBindingBase(view, Window.TitleProperty) == null)
            {
                view.SetBinding(Window.TitleProperty, new Binding("DisplayName") { Mode = BindingMode.TwoWay });
            }

            ApplySettings(view, settings);
            Conduct(rootModel, view);
            return view;
        }

        /// <summary>
        /// The view itself when it is a window, else a new window holding it. A dialog is owned by the
        /// active window.
        /// </summary>
        protected virtual Window EnsureWindow(object model, object view, bool isDialog)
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
            if (isDialog && window.Owner == null)
            {
                var owner = InferOwnerOf(window);
                if (owner != null)
                {
                    window.Owner = owner;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
            }
            return window;
        }

        /// <summary>
        /// The active window of the application other than the given one, or null.
        /// </summary>
        protected virtual Window InferOwnerOf(Window window)
        {
            if (Application.Current == null)
            {
                return null;
            }
            var active = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            if (active == null || active == window)
            {
                return null;
            }
            return active;
        }

        /// <summary>
        /// Sets each setting as the property of that name on the target (a window).
        /// </summary>
        protected virtual void ApplySettings(object target, IEnumerable<KeyValuePair<string, object>> settings)
        {
            if (settings == null)
            {
                return;
            }
            var type = target.GetType();
            foreach (var pair in settings)
            {
                var property = type.GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, MessageBinder.CoerceValue(property.PropertyType, pair.Value), null);
                }
            }
        }

        /// <summary>
        /// Activates the model now, and deactivates it (close = true) when the window closes.
        /// </summary>
        protected virtual void Conduct(object model, Window window)
        {
            var activatable = model as IActivate;
            if (activatable != null)
            {
                activatable.Activate();
            }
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
