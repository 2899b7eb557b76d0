// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.Map.Location, a geographic point.
// Plain struct of doubles (no PresentationFramework field): domain types hold it and tests load it under Mono.
using System;
using System.Windows;

namespace Telerik.Windows.Controls.Map
{
    public struct Location : IEquatable<Location>
    {
        public static readonly Location Empty = new Location(double.NaN, double.NaN);

        private double _latitude;
        private double _longitude;

        public Location(double latitude, double longitude)
        {
            _latitude = latitude;
            _longitude = longitude;
        }

        public double Latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }

        public double Longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }

        internal bool IsEmpty
        {
            get { return double.IsNaN(_latitude) || double.IsNaN(_longitude); }
        }

        /// <summary>The geographic location under a point (in pixels, relative to the map) of the map.</summary>
        public static Location GetCoordinates(RadMap map, Point point)
        {
            return map.GetLocation(point);
        }

        public bool Equals(Location other)
        {
            return _latitude.Equals(other._latitude) && _longitude.Equals(other._longitude);
        }

        public override bool Equals(object obj)
        {
            return obj is Location && Equals((Location)obj);
        }

        public override int GetHashCode()
        {
            return _latitude.GetHashCode() ^ (_longitude.GetHashCode() * 397);
        }
    }
}
