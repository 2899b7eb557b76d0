using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Attach
{
    /// <summary>
    /// Rebinds a RadGridView every 10 seconds while CanRefresh is true.
    /// </summary>
    public class GridViewRefresh
    {
        public static readonly DependencyProperty CanRefreshProperty =
            DependencyProperty.RegisterAttached("CanRefresh", typeof(bool), typeof(GridViewRefresh), new PropertyMetadata(false, onChanged));

        /// <summary>
        /// Private per-grid storage for the timer, so switching CanRefresh on and off reuses one
        /// timer instead of creating new ones.
        /// </summary>
        private static readonly DependencyProperty RefreshTimerProperty =
            DependencyProperty.RegisterAttached("RefreshTimer", typeof(System.Timers.Timer), typeof(GridViewRefresh), new PropertyMetadata(null));

        public static bool GetCanRefresh(DependencyObject target)
        {
            return (bool)target.GetValue(CanRefreshProperty);
        }

        public static void SetCanRefresh(DependencyObject target, bool value)
        {
            target.SetValue(CanRefreshProperty, value);
        }

        private static System.Timers.Timer GetRefreshTimer(DependencyObject target)
        {
            return (System.Timers.Timer)target.GetValue(RefreshTimerProperty);
        }

        private static void SetRefreshTimer(DependencyObject target, System.Timers.Timer value)
        {
            target.SetValue(RefreshTimerProperty, value);
        }

        private static void onChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gridView = d as RadGridView;
            if (gridView == null)
                return;

            var isRefresh = GetCanRefresh(gridView);
            var refreshTimer = GetRefreshTimer(gridView);

            if (refreshTimer == null)
            {
                // The interval is in milliseconds: 10000 means 10 seconds. The timer is created on
                // the first change, even when that change sets CanRefresh to false. Its ticks come on
                // a pool thread, so the grid is touched on its own dispatcher.
                refreshTimer = new System.Timers.Timer(10000);
                refreshTimer.Elapsed += (sender, eArgs) => gridView.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Ticks do nothing unless the grid has at least one sort or filter descriptor.
                    if ((gridView.SortDescriptors == null || gridView.SortDescriptors.Count == 0) &&
                                (gridView.FilterDescriptors == null || gridView.FilterDescriptors.Count == 0))
                        return;

                    gridView.Rebind();
                }));
                // The timer runs only while the grid is loaded, so a closed grid is not kept alive by it.
                gridView.Unloaded += (sender, eArgs) => refreshTimer.Stop();
                gridView.Loaded += (sender, eArgs) => { if (GetCanRefresh(gridView)) refreshTimer.Start(); };

                SetRefreshTimer(gridView, refreshTimer);
            }

            if (!isRefresh)
            {
                refreshTimer.Stop();
                return;
            }
            else
            {
                refreshTimer.Start();
            }
        }
    }
}
