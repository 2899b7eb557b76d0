/*
 * Lets XAML switch off dropping onto an element. Setting CanDrop hooks a preview drag-over
 * handler. While CanDrop is false, that handler reports no drop effect and marks the event
 * handled, but drags that carry "DraggedCell" data pass through.
 */
using System.Windows;
using System.Windows.Controls;

namespace Attach
{
    public class DropBehavior
    {
        public static readonly DependencyProperty CanDropProperty =
            DependencyProperty.RegisterAttached("CanDrop", typeof(bool), typeof(DropBehavior), new PropertyMetadata(true, OnChanged));

        public static bool GetCanDrop(DependencyObject target)
        {
            return (bool)target.GetValue(CanDropProperty);
        }

        public static void SetCanDrop(DependencyObject target, bool value)
        {
            target.SetValue(CanDropProperty, value);
        }

        /// <summary>
        /// Runs only when the value changes from the default true. Each change adds one more
        /// handler.
        /// </summary>
        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ui = d as FrameworkElement;
            ui.PreviewDragOver += ui_PreviewDragOver;
        }

        static void ui_PreviewDragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetData("DraggedCell") != null)
                return;

            var ui = sender as FrameworkElement;
            if (!(bool)ui.GetValue(CanDropProperty))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }
    }
}
