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

        public static readonly DependencyProperty ContextProperty = DependencyProperty.RegisterAttached(
            "Context", typeof(object), typeof(View), new PropertyMetadata(null, OnContextChanged));

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }

        public static object GetContext(DependencyObject d)
        {
            return d.GetValue(ContextProperty);
        }

        public static void SetContext(DependencyObject d, object value)
        {
            d.SetValue(ContextProperty, value);
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            ShowModel(d, e.NewValue, GetContext(d));
        }

        private static void OnContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var model = GetModel(d);
            if (model != null && e.OldValue != e.NewValue)
            {
                ShowModel(d, model, e.NewValue);
            }
        }

        private static void ShowModel(DependencyObject d, object model, object context)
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
            var view = ViewLocator.LocateForModel(model, d, context);
            // A view kept by its model may still sit in a former host: take it out first.
            var oldHost = LogicalTreeHelperParent(view) as ContentControl;
            if (oldHost != null && oldHost != host && oldHost.Content == view)
            {
                oldHost.Content = null;
            }
            ViewModelBinder.Bind(model, view, context);
            host.Content = view;
        }

        private static DependencyObject LogicalTreeHelperParent(DependencyObject element)
        {
            return LogicalTreeHelper.GetParent(element);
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
