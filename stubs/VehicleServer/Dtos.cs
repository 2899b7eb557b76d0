// Stand-in for the vehicle server (not to be had): the records it keeps and sends. Their JSON
// shapes are those of the client's AlreTraServiceSystem.DomainModel types (enums as names).
namespace VehicleServer;

public class VehicleBase
{
    public int VehicleId { get; set; }
    public string PlateNumber { get; set; }
    public string VIN { get; set; }
    public string EngineNumber { get; set; }
    public string Color { get; set; }
    public int VehicleTypeId { get; set; }
    public string MonitoringTerminalId { get; set; }
}

public class VehicleOwner
{
    public int VehicleId { get; set; }
    public string Name { get; set; }
    public string PhoneNumber { get; set; }
    public string IdCardNumber { get; set; }
    public string Address { get; set; }
}

public class ServiceInfo
{
    public int VehicleId { get; set; }
    public DateTime ServiceStartTime { get; set; }
    public DateTime ServiceEndTime { get; set; }
    public string SimCardNumber { get; set; }
    public string Remark { get; set; }
}

public class VehicleLocation
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public double Speed { get; set; }
    public double Direction { get; set; }
}

public class VehicleStatus
{
    public bool Positioned { get; set; }
    public bool? AccOn { get; set; }
    public bool? IsHibernated { get; set; }
    public bool? IsValid { get; set; }
}

public class LocationReport
{
    public int VehicleId { get; set; }
    public DateTime ReportTime { get; set; }
    public double Mileage { get; set; }
    public string PositionMode { get; set; }
    public VehicleLocation VehicleLocation { get; set; }
    public VehicleStatus VehicleStatus { get; set; }
}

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
    public string AlarmType { get; set; }
    public LocationReport LocationReport { get; set; }
}

public class Group
{
    public int GroupId { get; set; }
    public string GroupName { get; set; }
    public List<int> VehicleIdList { get; set; } = new List<int>();
}

public class VehicleType
{
    public int VehicleTypeId { get; set; }
    public string Brand { get; set; }
    public string Serial { get; set; }
    public string Model { get; set; }
}

public class OperateHistory
{
    public int VehicleId { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    public DateTime OperateTime { get; set; }
    public string Operator { get; set; }
    public string OperateType { get; set; }
}

public class UserRecord
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string FullName { get; set; }
}

/// <summary>One vehicle of the fleet as the seed file gives it.</summary>
public class VehicleRecord
{
    public VehicleBase VehicleBase { get; set; }
    public VehicleOwner VehicleOwner { get; set; }
    public ServiceInfo ServiceInfo { get; set; }
    /// <summary>Online at start (as if its terminal were connected); a terminal's report sets it too.</summary>
    public bool IsOnline { get; set; }
}

/// <summary>The seed file: the whole state the server starts with.</summary>
public class Seed
{
    public List<UserRecord> Users { get; set; } = new List<UserRecord>();
    public List<VehicleType> VehicleTypes { get; set; } = new List<VehicleType>();
    public List<VehicleRecord> Vehicles { get; set; } = new List<VehicleRecord>();
    public List<Group> Groups { get; set; } = new List<Group>();
    /// <summary>History reports; each vehicle's latest one is its last position.</summary>
    public List<LocationReport> Reports { get; set; } = new List<LocationReport>();
    public List<Alarm> Alarms { get; set; } = new List<Alarm>();
    public List<OperateHistory> OperateHistories { get; set; } = new List<OperateHistory>();
}
