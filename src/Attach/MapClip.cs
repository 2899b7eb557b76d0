/*
 * Keeps a map layer's items limited to the vehicles whose last reported location lies inside the
 * map's visible area. Setting IsClip to true on a MapLayer placed in a RadMap records that layer
 * on the map and hooks the map's center and zoom changes. After each such change and a short wait,
 * the layer's ItemsSource becomes an ObservableCollection that holds the in-view subset of the
 * Vehicle items in the layer's DataContext.
 */
using EvdaVo.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Map;
using AlreTraUtils;
using System;

namespace Attach
{
    public class MapClip
    {
        public static readonly DependencyProperty IsClipProperty =
            DependencyProperty.RegisterAttached("IsClip", typeof(bool), typeof(MapClip), new PropertyMetadata(false, OnChanged));

        private static readonly DependencyProperty MapLayerProperty =
            DependencyProperty.RegisterAttached("MapLayer", typeof(MapLayer), typeof(MapClip), new PropertyMetadata(null));

        public static bool GetIsClip(DependencyObject target)
        {
            return (bool)target.GetValue(IsClipProperty);
        }

        public static void SetIsClip(DependencyObject target, bool value)
        {
            target.SetValue(IsClipProperty, value);
        }

        private static MapLayer GetMapLayer(DependencyObject target)
        {
            return (MapLayer)target.GetValue(MapLayerProperty);
        }

        private static void SetMapLayer(DependencyObject target, MapLayer value)
        {
            target.SetValue(MapLayerProperty, value);
        }

        private static async void OnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Parent and IsClip are read after the 200 ms wait, so they reflect the state at that
            // moment rather than at the time of the change.
            await Util.Delay(200);
            var mapLayer = sender as MapLayer;
            var map = mapLayer != null ? mapLayer.Parent as RadMap : null;

            if (mapLayer != null && map != null && (bool)sender.GetValue(IsClipProperty))
            {
                // The map stores a single layer. Another clipped layer on the same map replaces
                // it. A zoom changes the visible area as a move does; the handlers are taken off
                // first, so a layer switched on again is hooked once.
                SetMapLayer(map, mapLayer);

                map.CenterChanged -= MapControl_CenterChanged;
                map.CenterChanged += MapControl_CenterChanged;
                map.ZoomChanged -= MapControl_CenterChanged;
                map.ZoomChanged += MapControl_CenterChanged;
            }
        }

        private static async void MapControl_CenterChanged(object sender, System.EventArgs e)
        {
            // The visible area is read 100 ms after each center or zoom change, and each change
            // runs its own refresh.
            await Util.Delay(100);
            var map = sender as RadMap;
            var mapLayer = GetMapLayer(map);
            // A layer whose IsClip was switched off since is left as it is.
            if (!GetIsClip(mapLayer))
                return;

            refresh(map, mapLayer);
        }

        private static void refresh(RadMap map, MapLayer layer)
        {
            // A DataContext that is not a sequence of Vehicle leaves the layer untouched.
            var dataSource = layer.DataContext as IEnumerable<Vehicle>;

            if (dataSource == null)
                return;

            var bindingSet = layer.ItemsSource as ObservableCollection<Vehicle>;

            // The collection is created once and then kept. Later refreshes add and remove items
            // in it rather than resetting ItemsSource, and any other kind of ItemsSource is
            // replaced.
            if (bindingSet == null)
            {
                bindingSet = new ObservableCollection<Vehicle>();
                layer.ItemsSource = bindingSet;
            }

            // Vehicles with no last report are never added. A vehicle already in the collection is
            // not added twice.
            var addList = dataSource.Where(t => t.LastReport != null && map.LocationRect.Contains(t.LastReport.VehicleLocation.Location)).ToList();

            foreach (var add in addList)
            {
                if (!bindingSet.Contains(add))
                    bindingSet.Add(add);
            }

            // Removes items that are gone from the DataContext or now lie outside the view. For
            // example, a vehicle outside the rectangle at the next move or zoom is dropped then.
            var removeList = bindingSet.Where(t => !dataSource.Contains(t) || !map.LocationRect.Contains(t.LastReport.VehicleLocation.Location)).ToList();

            foreach (var remove in removeList)
            {
                bindingSet.Remove(remove);
            }
        }
    }
}
