// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.Map.MapLayer, a layer of a RadMap
// (one of its items) that shows its own items where their attached MapLayer.Location puts them.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Windows.Controls.Map
{
    public class MapLayer : ItemsControl
    {
        /// <summary>Where an element of a layer is shown; set on the element or on the root of an item's template.</summary>
        public static readonly DependencyProperty LocationProperty =
            DependencyProperty.RegisterAttached("Location", typeof(Location), typeof(MapLayer),
                new FrameworkPropertyMetadata(Location.Empty, OnLayoutPropertyChanged));

        /// <summary>Which point of the element lies on its location, as fractions of its size (0,0 is its top left corner).</summary>
        public static readonly DependencyProperty HotSpotProperty =
            DependencyProperty.RegisterAttached("HotSpot", typeof(Point), typeof(MapLayer),
                new FrameworkPropertyMetadata(new Point(0, 0), OnLayoutPropertyChanged));

        private RadMap _map;

        static MapLayer()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(MapLayer),
                new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(MapLayerPanel)))));
        }

        public MapLayer()
        {
            Loaded += (s, e) => attachMap();
            Unloaded += (s, e) => detachMap();
        }

        public static Location GetLocation(DependencyObject element)
        {
            return (Location)element.GetValue(LocationProperty);
        }

        public static void SetLocation(DependencyObject element, Location value)
        {
            element.SetValue(LocationProperty, value);
        }

        public static Point GetHotSpot(DependencyObject element)
        {
            return (Point)element.GetValue(HotSpotProperty);
        }

        public static void SetHotSpot(DependencyObject element, Point value)
        {
            element.SetValue(HotSpotProperty, value);
        }

        /// <summary>The map the layer is on: its logical parent, or the nearest RadMap above it.</summary>
        internal RadMap Map
        {
            get
            {
                if (_map == null)
                {
                    _map = Parent as RadMap ?? this.ParentOfType<RadMap>();
                }
                return _map;
            }
        }

        private void attachMap()
        {
            detachMap();
            _map = null;
            if (Map != null)
            {
                Map.ViewChanged += map_ViewChanged;
                relayout();
            }
        }

        private void detachMap()
        {
            if (_map != null)
            {
                _map.ViewChanged -= map_ViewChanged;
            }
        }

        private void map_ViewChanged(object sender, EventArgs e)
        {
            relayout();
        }

        private void relayout()
        {
            var panel = findPanel(this);
            if (panel != null)
            {
                panel.InvalidateArrange();
            }
        }

        private static MapLayerPanel findPanel(DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var panel = child as MapLayerPanel ?? findPanel(child);
                if (panel != null)
                {
                    return panel;
                }
            }
            return null;
        }

        internal static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            while (element != null && !(element is MapLayerPanel))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
            }
            if (element != null)
            {
                element.InvalidateArrange();
            }
        }
    }

    /// <summary>Lays each child of a layer at the map point of its location (a MapLine from one location's point to the other's).</summary>
    public class MapLayerPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var layer = ItemsControl.GetItemsOwner(this) as MapLayer;
            var map = layer != null ? layer.Map : null;
            foreach (UIElement child in InternalChildren)
            {
                MapLine line = child as MapLine ?? (VisualTreeHelper.GetChildrenCount(child) > 0 ? VisualTreeHelper.GetChild(child, 0) as MapLine : null);
                if (line != null && map != null && !line.Point1.IsEmpty && !line.Point2.IsEmpty)
                {
                    // A line spans the layer, its ends drawn at the map points of its two locations.
                    line.SetEnds(map.GetPoint(line.Point1), map.GetPoint(line.Point2));
                    child.Arrange(new Rect(finalSize));
                    continue;
                }
                Location location = locationOf(child);
                if (map == null || location.IsEmpty)
                {
                    child.Arrange(new Rect(new Point(-100000, -100000), child.DesiredSize));
                    continue;
                }
                Point point = map.GetPoint(location);
                Point hotSpot = MapLayer.GetHotSpot(hotSpotOwner(child));
                Size size = child.DesiredSize;
                child.Arrange(new Rect(new Point(point.X - hotSpot.X * size.Width, point.Y - hotSpot.Y * size.Height), size));
            }
            return finalSize;
        }

        /// <summary>The location set on the child, or on the root of its template (an item's container is a ContentPresenter).</summary>
        private static Location locationOf(UIElement child)
        {
            Location location = MapLayer.GetLocation(child);
            if (location.IsEmpty && VisualTreeHelper.GetChildrenCount(child) > 0)
            {
                location = MapLayer.GetLocation(VisualTreeHelper.GetChild(child, 0));
            }
            return location;
        }

        private static DependencyObject hotSpotOwner(UIElement child)
        {
            if (child.ReadLocalValue(MapLayer.HotSpotProperty) == DependencyProperty.UnsetValue
                && VisualTreeHelper.GetChildrenCount(child) > 0)
            {
                return VisualTreeHelper.GetChild(child, 0);
            }
            return child;
        }
    }
}
