using System.Windows;
using Telerik.Windows.Controls;

namespace Attach
{
    /// <summary>
    /// Setting SelectRow to true makes a right-click select the row under the mouse.
    /// </summary>
    public class GridViewRightButton
    {
        public static readonly DependencyProperty SelectRowProperty =
            DependencyProperty.RegisterAttached("SelectRow", typeof(bool), typeof(GridViewRightButton), new PropertyMetadata(false, onChanged));

        public static bool GetSelectRow(DependencyObject target)
        {
            return (bool)target.GetValue(SelectRowProperty);
        }

        public static void SetSelectRow(DependencyObject target, bool value)
        {
            target.SetValue(SelectRowProperty, value);
        }

        private static void onChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gridView = d as RadGridView;
            if (gridView == null)
                return;

            // Each change of SelectRow adds another handler; none is ever removed, so each one does
            // nothing while SelectRow is false.
            gridView.MouseRightButtonDown += (sender, eArgs) =>
            {
                if (!GetSelectRow(gridView))
                    return;

                // With more than one row selected, the right-click leaves the selection as it is.
                if (gridView.SelectedItems.Count > 1)
                    return;

                // If the click source is not a FrameworkElement, the resulting exception is
                // swallowed and the selection stays unchanged.
                try
                {
                    gridView.SelectedItem = (eArgs.OriginalSource as FrameworkElement).DataContext;
                }catch { }
            };
        }
    }
}
