// Stand-in for Caliburn.Micro 1.x (not served): the View.Model attached property (a ContentControl shows
// the located and bound view of the model), and running an action when a view has loaded.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    public static class View
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            ShowModel(d, e.NewValue);
        }

        private static void ShowModel(DependencyObject d, object model)
        {
            var host = d as ContentControl;
            if (host == null)
            {
                return;
            }
            if (model == null)
            {
                host.Content = null;
                return;
            }
            var view = ViewLocator.LocateForModel(model);
            ViewModelBinder.Bind(model, view);
            host.Content = view;
        }

        /// <summary>
        /// Runs the action once the view (a FrameworkElement) has loaded: at once if it already has,
        /// else on its next Loaded.
        /// </summary>
        public static void ExecuteOnLoad(object view, System.Action action)
        {
            var element = view as FrameworkElement;
            if (element == null)
            {
                return;
            }
            if (element.IsLoaded)
            {
                action();
                return;
            }
            RoutedEventHandler handler = null;
            handler = (s, e) =>
            {
                element.Loaded -= handler;
                action();
            };
            element.Loaded += handler;
        }
    }
}
