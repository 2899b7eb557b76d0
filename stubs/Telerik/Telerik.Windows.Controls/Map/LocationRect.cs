// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.Map.LocationRect, a geographic rectangle.
// Plain struct of doubles (no PresentationFramework field).
using System;

namespace Telerik.Windows.Controls.Map
{
    public struct LocationRect
    {
        private double _north;
        private double _south;
        private double _west;
        private double _east;

        /// <summary>The rectangle spanned by two opposite corners, in any order.</summary>
        public LocationRect(Location corner1, Location corner2)
        {
            _north = Math.Max(corner1.Latitude, corner2.Latitude);
            _south = Math.Min(corner1.Latitude, corner2.Latitude);
            _west = Math.Min(corner1.Longitude, corner2.Longitude);
            _east = Math.Max(corner1.Longitude, corner2.Longitude);
        }

        public double North { get { return _north; } }
        public double South { get { return _south; } }
        public double West { get { return _west; } }
        public double East { get { return _east; } }

        internal Location Northwest { get { return new Location(_north, _west); } }
        internal Location Southeast { get { return new Location(_south, _east); } }

        /// <summary>True when the location lies inside the rectangle or on its edge.</summary>
        public bool Contains(Location location)
        {
            return location.Latitude <= _north && location.Latitude >= _south
                && location.Longitude >= _west && location.Longitude <= _east;
        }
    }
}
