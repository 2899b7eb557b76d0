/*
 * Describes a track segment between two location reports. It works in Mercator logical space to
 * get the angle of a direction arrow and the geographic midpoint where it goes on the map.
 */
using Caliburn.Micro;
using AlreTraServiceSystem.DomainModel;
using System;
using System.Windows;
using Telerik.Windows.Controls.Map;

namespace EvdaVo.ViewModels
{
    public class TrackLine:PropertyChangedBase
    {
        public LocationReport Report1 { get; private set; }
        public LocationReport Report2 { get; private set; }
        public Location DirectionLocation { get; private set; }
        public double DirectionAngle { get; private set; }
        static MercatorProjection _projection = new MercatorProjection();
        public TrackLine(LocationReport report1, LocationReport report2) 
        {
            Report1 = report1;
            Report2 = report2;
           
            var point1 = getPoint(report1);
            var point2 = getPoint(report2);

            // Atan2 gives the angle of the vector from point2 to point1 in degrees, and
            // subtracting 90 rotates it. For example, a vector along +X (0°) yields -90.
            DirectionAngle = Math.Atan2(point1.Y - point2.Y, point1.X - point2.X) * 180.0 / Math.PI - 90;

            // Averages in projected space, not in latitude and longitude.
            var middlePoint = new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
            DirectionLocation = _projection.LogicalToGeographic(middlePoint); 
        } 

        private Point getPoint(LocationReport report)
        {
            return _projection.GeographicToLogical(report.VehicleLocation.Location);
        }
    }
}
