// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.Map.MapLine, a straight line of a
// MapLayer from Point1 to Point2 (Stroke and StrokeThickness are the Shape's). The layer's panel lays it
// over the whole layer with its ends at the two locations' map points (see MapLayerPanel).
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Telerik.Windows.Controls.Map
{
    public class MapLine : Shape
    {
        public static readonly DependencyProperty Point1Property =
            DependencyProperty.Register("Point1", typeof(Location), typeof(MapLine),
                new FrameworkPropertyMetadata(Location.Empty, MapLayer.OnLayoutPropertyChanged));

        public static readonly DependencyProperty Point2Property =
            DependencyProperty.Register("Point2", typeof(Location), typeof(MapLine),
                new FrameworkPropertyMetadata(Location.Empty, MapLayer.OnLayoutPropertyChanged));

        private Point _end1;
        private Point _end2;

        public Location Point1
        {
            get { return (Location)GetValue(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public Location Point2
        {
            get { return (Location)GetValue(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get { return new LineGeometry(_end1, _end2); }
        }

        /// <summary>Where the ends are drawn, in pixels relative to the layer; set by the layer's panel.</summary>
        internal void SetEnds(Point end1, Point end2)
        {
            if (end1 != _end1 || end2 != _end2)
            {
                _end1 = end1;
                _end2 = end2;
                InvalidateVisual();
            }
        }
    }
}
