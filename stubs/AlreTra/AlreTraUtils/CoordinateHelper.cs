// Stand-in for the maker's AlreTraUtils library (not to be had): distances on the earth's surface.
using System;
using Telerik.Windows.Controls.Map;

namespace AlreTraUtils
{
    public static class CoordinateHelper
    {
        /// <summary>Mean earth radius in metres.</summary>
        private const double EarthRadius = 6371008.8;

        /// <summary>
        /// The great-circle distance between two locations (haversine), in whole metres (the map
        /// adds it to its stands' int distances).
        /// </summary>
        public static int GetDistance(Location from, Location to)
        {
            double lat1 = toRadians(from.Latitude);
            double lat2 = toRadians(to.Latitude);
            double dLat = lat2 - lat1;
            double dLon = toRadians(to.Longitude - from.Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return (int)Math.Round(EarthRadius * c);
        }

        private static double toRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
