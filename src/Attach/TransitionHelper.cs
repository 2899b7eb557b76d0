/*
 * Plays storyboards from an element's resources when the element loads, and on request. Setting
 * the attached TransitionType property runs the change callback, which hooks Loaded and Unloaded
 * on the element. On Loaded, the storyboard keyed by the type's name plus "In" is started;
 * Unloaded unhooks both handlers again. Transition starts the storyboard keyed by the type's name
 * plus "Out" and reports its end through the caller's handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Attach
{
    public class TransitionHelper
    {
        /// <summary>
        /// It is registered with a change callback, so setting the value in XAML or in code also
        /// wires up the element's events.
        /// </summary>
        public static readonly DependencyProperty TransitionTypeProperty =DependencyProperty.RegisterAttached("TransitionType", typeof(TransitionType), typeof(TransitionHelper), new PropertyMetadata(OnTransitionHelperPropertyChanged));

        public static TransitionType GetTransitionType(DependencyObject obj)
        {
            return (TransitionType)obj.GetValue(TransitionTypeProperty);
        }

        /// <summary>
        /// This only subscribes to Loaded and Unloaded, once however often the type changes. The
        /// property value is already stored by the time the change callback calls it. obj must be a
        /// FrameworkElement.
        /// </summary>
        public static void SetTransitionType(DependencyObject obj, TransitionType value)
        {
            FrameworkElement ui = obj as FrameworkElement;
            ui.Loaded -= new RoutedEventHandler(ui_Loaded);
            ui.Unloaded -= new RoutedEventHandler(ui_Unloaded);
            ui.Loaded += new RoutedEventHandler(ui_Loaded);
            ui.Unloaded += new RoutedEventHandler(ui_Unloaded);            
        }

        static void ui_Unloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement ui = sender as FrameworkElement;
            ui.Loaded -= new RoutedEventHandler(ui_Loaded);
            // After this runs, a later reload of the same element plays no "In" storyboard unless
            // TransitionType is set again.
            ui.Unloaded -= new RoutedEventHandler(ui_Unloaded);
        }

        static void ui_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement ui = sender as FrameworkElement;          
            // FindResource searches the element, its ancestors and the application resources, so
            // the "In" storyboard may be defined at any of those levels.
            Storyboard sb = ui.FindResource(string.Format("{0}In", GetTransitionType(ui).ToString())) as Storyboard;
            sb.Begin(ui);

        }

        private static void OnTransitionHelperPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TransitionHelper.SetTransitionType(d, (TransitionType)e.NewValue);
        }

        public static void Transition(FrameworkElement ui, TransitionType type, EventHandler completed)
        {
            Storyboard sb = ui.FindResource(string.Format("{0}Out", type.ToString())) as Storyboard;
            
            // A clone is taken so the caller's Completed handler is attached to this run's copy
            // and does not pile up on the shared resource across calls.
            sb = sb.Clone();
            sb.Completed += completed;
            sb.Begin(ui);
        }
    }
}
