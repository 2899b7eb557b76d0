// Stand-in for Telerik UI for WPF (not served): the spatial reference (Web Mercator) between geographic
// locations and logical map coordinates (0..1 on both axes, origin at the north-west corner).
// No PresentationFramework field: TrackLine holds one and is loaded under Mono.
using System;
using System.Windows;

namespace Telerik.Windows.Controls.Map
{
    public interface ISpatialReference
    {
        Point GeographicToLogical(Location geographicPoint);
        Location LogicalToGeographic(Point logicalPoint);
    }

    public class MercatorProjection : ISpatialReference
    {
        /// <summary>Latitudes beyond this are clipped: the square Web Mercator world ends there.</summary>
        private const double MaxLatitude = 85.0511287798;
        private const double MinLatitude = -85.0511287798;

        public Point GeographicToLogical(Location geographicPoint)
        {
            double latitude = Math.Max(MinLatitude, Math.Min(MaxLatitude, geographicPoint.Latitude));
            double x = (geographicPoint.Longitude + 180.0) / 360.0;
            double sinLatitude = Math.Sin(latitude * Math.PI / 180.0);
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);
            return new Point(x, y);
        }

        public Location LogicalToGeographic(Point logicalPoint)
        {
            double longitude = logicalPoint.X * 360.0 - 180.0;
            double latitude = 90.0 - 360.0 * Math.Atan(Math.Exp((logicalPoint.Y - 0.5) * 2 * Math.PI)) / Math.PI;
            return new Location(latitude, longitude);
        }
    }
}
