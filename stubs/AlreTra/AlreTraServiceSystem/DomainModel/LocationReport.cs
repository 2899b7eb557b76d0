// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): what a vehicle's
// terminal reports (position, status, mileage), and what is derived from it: stops, online
// status, alarms.
using System;
using Newtonsoft.Json;
using Telerik.Windows.Controls.Map;

namespace AlreTraServiceSystem.DomainModel
{
    public class LocationReport
    {
        public int VehicleId { get; set; }

        public DateTime ReportTime { get; set; }

        /// <summary>总里程（公里）</summary>
        public double Mileage { get; set; }

        /// <summary>定位方式（如 GPS、基站）</summary>
        public string PositionMode { get; set; }

        public VehicleLocation VehicleLocation { get; set; }

        public VehicleStatus VehicleStatus { get; set; }
    }

    public class VehicleLocation
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>速度（公里/小时）</summary>
        public double Speed { get; set; }

        /// <summary>方向（度，正北为 0）</summary>
        public double Direction { get; set; }

        /// <summary>The position as a map location.</summary>
        [JsonIgnore]
        public Location Location
        {
            get { return new Location(Latitude, Longitude); }
        }
    }

    public class VehicleStatus
    {
        /// <summary>是否定位</summary>
        public bool Positioned { get; set; }

        /// <summary>Acc 开/关，未知为 null</summary>
        public bool? AccOn { get; set; }

        /// <summary>是否休眠，未知为 null</summary>
        public bool? IsHibernated { get; set; }

        /// <summary>数据是否有效，未知为 null</summary>
        public bool? IsValid { get; set; }
    }

    /// <summary>A stop on a history track: where and from when to when the vehicle stood.</summary>
    public class ParkingReport
    {
        public LocationReport LocationReport { get; set; }

        public DateTime BeginTime { get; set; }

        public DateTime EndTime { get; set; }
    }

    public class OnlineStatus
    {
        public int VehicleId { get; set; }

        public bool IsOnline { get; set; }
    }

    public class Alarm
    {
        public AlarmType AlarmType { get; set; }

        /// <summary>The report that raised the alarm.</summary>
        public LocationReport LocationReport { get; set; }
    }
}
