// Stand-in for the vehicle server (not to be had): the state (from the seed file, in memory) and
// the answer to each request. Request types and their data (ids lists: null means every vehicle):
//   Login {UserName, Password} -> {UserName, FullName}
//   GetVehicleBases / GetVehicleOwners / GetServices {VehicleIds} -> [record]
//   GetVehicleLastLocation {VehicleIds} -> {Reports:[LocationReport], OnlineStatus:[OnlineStatus]}
//   GetVehicleTypes -> [VehicleType]
//   GetGroupList -> [Group];  AddGroup {GroupName} -> Group;  DeleteGroup {GroupId};
//   UpdateGroup {GroupId, GroupName};  AddVehiclesToGroup / RemoveVehiclesFromGroup {GroupId, VehicleIds}
//   UpdateVehicleBase / UpdateVehicleOwner / UpdateServiceInfo <record>  (pushed to every client
//     as UpdateVehicleBase / UpdateVehicleOwner / UpdateServiceInfo)
//   InsertOperateHistory <OperateHistory>
//   GetHistoryTrack {VehicleId, BeginTime, EndTime} -> {Reports, Parkings}
//   GetHistoryAlarm {VehicleId (-1: all), BeginTime, EndTime, AlarmTypes (null: all)} -> [Alarm]
//   SubscribeVehicles {VehicleIds}: this client gets LocationReport, OnlineStatus, Alarm pushes
//   Report {VehicleId, Latitude, Longitude, Speed, Direction, PositionMode, Mileage, AlarmType?}: a
//     terminal's report (made now); kept for history, pushed to subscribers (with OnlineStatus when
//     the vehicle comes online, and Alarm when it carries an alarm type); when the terminal's
//     connection closes its vehicles go offline.
//   AddVehicle {VehicleBase} -> VehicleBase (with a new VehicleId);  DeleteVehicle {VehicleIds}:
//     fleet changes, pushed to every client as VehiclesChanged {VehicleIdList, ChangeType: Add|Delete}.
using Newtonsoft.Json.Linq;

namespace VehicleServer;

public class VehicleService
{
    private readonly object _sync = new object();
    private readonly Seed _state;
    private readonly Dictionary<int, VehicleRecord> _vehicles = new Dictionary<int, VehicleRecord>();
    private readonly List<Connection> _connections = new List<Connection>();

    public VehicleService(Seed seed)
    {
        _state = seed;
        foreach (var v in seed.Vehicles)
            _vehicles[v.VehicleBase.VehicleId] = v;
    }

    public void Add(Connection connection)
    {
        lock (_sync)
            _connections.Add(connection);
    }

    /// <summary>A closed connection: the vehicles it was the terminal of (and no other is) go offline.</summary>
    public void Remove(Connection connection)
    {
        var offline = new List<OnlineStatus>();
        Connection[] others;
        lock (_sync)
        {
            _connections.Remove(connection);
            foreach (var vehicleId in connection.TerminalOf)
            {
                if (_connections.Any(c => c.TerminalOf.Contains(vehicleId)))
                    continue;
                if (_vehicles.TryGetValue(vehicleId, out var v) && v.IsOnline)
                {
                    v.IsOnline = false;
                    offline.Add(new OnlineStatus { VehicleId = vehicleId, IsOnline = false });
                }
            }
            others = _connections.ToArray();
        }
        foreach (var status in offline)
            foreach (var c in others.Where(c => c.IsSubscribedTo(status.VehicleId)))
                c.Push("OnlineStatus", status);
    }

    /// <summary>The answer's data; pushes to send after the answer are added to pushes.</summary>
    public JToken Handle(Connection from, string type, JToken data, List<Action> pushes)
    {
        lock (_sync)
        {
            switch (type)
            {
                case "Login": return Login(data);
                case "GetVehicleBases": return ToToken(Select(data, v => v.VehicleBase));
                case "GetVehicleOwners": return ToToken(Select(data, v => v.VehicleOwner));
                case "GetServices": return ToToken(Select(data, v => v.ServiceInfo));
                case "GetVehicleLastLocation": return LastLocation(data);
                case "GetVehicleTypes": return ToToken(_state.VehicleTypes);
                case "GetGroupList": return ToToken(_state.Groups);
                case "AddGroup": return AddGroup(data);
                case "DeleteGroup": _state.Groups.Remove(FindGroup(data)); return null;
                case "UpdateGroup": return UpdateGroup(data);
                case "AddVehiclesToGroup": return ChangeGroup(data, true);
                case "RemoveVehiclesFromGroup": return ChangeGroup(data, false);
                case "UpdateVehicleBase": return UpdateRecord<VehicleBase>(data, "UpdateVehicleBase", (v, r) => v.VehicleBase = r, r => r.VehicleId, pushes);
                case "UpdateVehicleOwner": return UpdateRecord<VehicleOwner>(data, "UpdateVehicleOwner", (v, r) => v.VehicleOwner = r, r => r.VehicleId, pushes);
                case "UpdateServiceInfo": return UpdateRecord<ServiceInfo>(data, "UpdateServiceInfo", (v, r) => v.ServiceInfo = r, r => r.VehicleId, pushes);
                case "InsertOperateHistory": return InsertOperateHistory(data);
                case "GetHistoryTrack": return HistoryTrack(data);
                case "GetHistoryAlarm": return HistoryAlarm(data);
                case "SubscribeVehicles": from.Subscription = IdSet(data); return null;
                case "Report": return Report(from, data, pushes);
                case "AddVehicle": return AddVehicle(data, pushes);
                case "DeleteVehicle": return DeleteVehicle(data, pushes);
                default: throw new ServiceException("未知请求: " + type);
            }
        }
    }

    private static JToken ToToken(object value) => value == null ? null : JToken.FromObject(value, Json.Serializer);

    private static T Get<T>(JToken data, string name)
    {
        var token = data?[name];
        return token == null || token.Type == JTokenType.Null ? default : token.ToObject<T>(Json.Serializer);
    }

    private static T Required<T>(JToken data, string name)
    {
        var token = data?[name];
        if (token == null || token.Type == JTokenType.Null)
            throw new ServiceException("请求缺少 " + name);
        return token.ToObject<T>(Json.Serializer);
    }

    /// <summary>The ids a request names (VehicleIds); null when it names none (every vehicle).</summary>
    private static HashSet<int> IdSet(JToken data)
    {
        var ids = Get<List<int>>(data, "VehicleIds");
        return ids == null ? null : new HashSet<int>(ids);
    }

    private List<T> Select<T>(JToken data, Func<VehicleRecord, T> part) where T : class
    {
        var ids = IdSet(data);
        return _vehicles.Values
            .Where(v => ids == null || ids.Contains(v.VehicleBase.VehicleId))
            .OrderBy(v => v.VehicleBase.VehicleId)
            .Select(part).Where(p => p != null).ToList();
    }

    private JToken Login(JToken data)
    {
        var userName = Get<string>(data, "UserName");
        var password = Get<string>(data, "Password");
        var user = _state.Users.FirstOrDefault(u => u.UserName == userName && u.Password == password);
        if (user == null)
            throw new ServiceException("用户名或密码错误");
        return ToToken(new { user.UserName, user.FullName });
    }

    private JToken LastLocation(JToken data)
    {
        var ids = IdSet(data);
        var vehicles = _vehicles.Values.Where(v => ids == null || ids.Contains(v.VehicleBase.VehicleId)).ToList();
        var reports = new List<LocationReport>();
        foreach (var v in vehicles)
        {
            var last = _state.Reports.Where(r => r.VehicleId == v.VehicleBase.VehicleId)
                .OrderByDescending(r => r.ReportTime).FirstOrDefault();
            if (last != null)
                reports.Add(last);
        }
        var status = vehicles.Select(v => new OnlineStatus { VehicleId = v.VehicleBase.VehicleId, IsOnline = v.IsOnline }).ToList();
        return ToToken(new { Reports = reports, OnlineStatus = status });
    }

    private JToken AddGroup(JToken data)
    {
        var name = Get<string>(data, "GroupName");
        if (string.IsNullOrWhiteSpace(name))
            throw new ServiceException("组名不能为空");
        if (_state.Groups.Any(g => g.GroupName == name))
            throw new ServiceException("组名已存在");
        var group = new Group { GroupId = _state.Groups.Select(g => g.GroupId).DefaultIfEmpty(0).Max() + 1, GroupName = name };
        _state.Groups.Add(group);
        return ToToken(group);
    }

    private Group FindGroup(JToken data)
    {
        var groupId = Required<int>(data, "GroupId");
        return _state.Groups.FirstOrDefault(g => g.GroupId == groupId) ?? throw new ServiceException("车组不存在");
    }

    private JToken UpdateGroup(JToken data)
    {
        var group = FindGroup(data);
        var name = Get<string>(data, "GroupName");
        if (string.IsNullOrWhiteSpace(name))
            throw new ServiceException("组名不能为空");
        if (_state.Groups.Any(g => g != group && g.GroupName == name))
            throw new ServiceException("组名已存在");
        group.GroupName = name;
        return null;
    }

    private JToken ChangeGroup(JToken data, bool add)
    {
        var group = FindGroup(data);
        var ids = Get<List<int>>(data, "VehicleIds") ?? new List<int>();
        foreach (var id in ids)
        {
            if (add)
            {
                if (!_vehicles.ContainsKey(id))
                    throw new ServiceException("车辆不存在: " + id);
                if (!group.VehicleIdList.Contains(id))
                    group.VehicleIdList.Add(id);
            }
            else
            {
                group.VehicleIdList.Remove(id);
            }
        }
        return null;
    }

    private JToken UpdateRecord<T>(JToken data, string pushName, Action<VehicleRecord, T> set, Func<T, int> idOf, List<Action> pushes)
    {
        var record = data.ToObject<T>(Json.Serializer);
        if (!_vehicles.TryGetValue(idOf(record), out var vehicle))
            throw new ServiceException("车辆不存在: " + idOf(record));
        set(vehicle, record);
        PushToAll(pushName, record, pushes);
        return null;
    }

    private JToken InsertOperateHistory(JToken data)
    {
        var history = data.ToObject<OperateHistory>(Json.Serializer);
        if (!_vehicles.ContainsKey(history.VehicleId))
            throw new ServiceException("车辆不存在: " + history.VehicleId);
        _state.OperateHistories.Add(history);
        return null;
    }

    /// <summary>
    /// The vehicle's reports of the range, and its parkings found in them: each run of two or more
    /// consecutive reports at speed 0 and one place, from its first report's time to its last's.
    /// </summary>
    private JToken HistoryTrack(JToken data)
    {
        var vehicleId = Required<int>(data, "VehicleId");
        var begin = Required<DateTime>(data, "BeginTime");
        var end = Required<DateTime>(data, "EndTime");
        var reports = _state.Reports
            .Where(r => r.VehicleId == vehicleId && r.ReportTime >= begin && r.ReportTime <= end)
            .OrderBy(r => r.ReportTime).ToList();
        var parkings = new List<ParkingReport>();
        for (int first = 0, last; first < reports.Count; first = last + 1)
        {
            last = first;
            while (last + 1 < reports.Count && IsSameStop(reports[first], reports[last + 1]))
                last++;
            if (last > first)
                parkings.Add(new ParkingReport { LocationReport = reports[first], BeginTime = reports[first].ReportTime, EndTime = reports[last].ReportTime });
        }
        return ToToken(new { Reports = reports, Parkings = parkings });
    }

    /// <summary>Whether two reports are both at speed 0 and at one place.</summary>
    private static bool IsSameStop(LocationReport a, LocationReport b) =>
        a.VehicleLocation.Speed == 0 && b.VehicleLocation.Speed == 0
        && a.VehicleLocation.Latitude == b.VehicleLocation.Latitude && a.VehicleLocation.Longitude == b.VehicleLocation.Longitude;

    private JToken HistoryAlarm(JToken data)
    {
        var vehicleId = Required<int>(data, "VehicleId");
        var begin = Required<DateTime>(data, "BeginTime");
        var end = Required<DateTime>(data, "EndTime");
        var types = Get<List<string>>(data, "AlarmTypes");
        var alarms = _state.Alarms
            .Where(a => a.LocationReport != null
                        && (vehicleId == -1 || a.LocationReport.VehicleId == vehicleId)
                        && a.LocationReport.ReportTime >= begin && a.LocationReport.ReportTime <= end
                        && (types == null || types.Contains(a.AlarmType)))
            .OrderBy(a => a.LocationReport.ReportTime).ToList();
        return ToToken(alarms);
    }

    private JToken Report(Connection from, JToken data, List<Action> pushes)
    {
        var vehicleId = Required<int>(data, "VehicleId");
        if (!_vehicles.TryGetValue(vehicleId, out var vehicle))
            throw new ServiceException("车辆不存在: " + vehicleId);
        var alarmType = Get<string>(data, "AlarmType");

        var report = new LocationReport
        {
            VehicleId = vehicleId,
            ReportTime = DateTime.Now,
            Mileage = Required<double>(data, "Mileage"),
            PositionMode = Required<string>(data, "PositionMode"),
            VehicleLocation = new VehicleLocation
            {
                Latitude = Required<double>(data, "Latitude"),
                Longitude = Required<double>(data, "Longitude"),
                Speed = Required<double>(data, "Speed"),
                Direction = Required<double>(data, "Direction"),
            },
            VehicleStatus = new VehicleStatus { Positioned = true },
        };
        _state.Reports.Add(report);
        from.TerminalOf.Add(vehicleId);

        var subscribers = _connections.Where(c => c.IsSubscribedTo(vehicleId)).ToArray();
        if (!vehicle.IsOnline)
        {
            vehicle.IsOnline = true;
            var status = new OnlineStatus { VehicleId = vehicleId, IsOnline = true };
            pushes.Add(() => { foreach (var c in subscribers) c.Push("OnlineStatus", status); });
        }
        pushes.Add(() => { foreach (var c in subscribers) c.Push("LocationReport", report); });
        if (alarmType != null)
        {
            var alarm = new Alarm { AlarmType = alarmType, LocationReport = report };
            _state.Alarms.Add(alarm);
            pushes.Add(() => { foreach (var c in subscribers) c.Push("Alarm", alarm); });
        }
        return null;
    }

    private JToken AddVehicle(JToken data, List<Action> pushes)
    {
        var vehicleBase = Required<VehicleBase>(data, "VehicleBase");
        vehicleBase.VehicleId = _vehicles.Keys.DefaultIfEmpty(0).Max() + 1;
        _vehicles[vehicleBase.VehicleId] = new VehicleRecord { VehicleBase = vehicleBase };
        PushToAll("VehiclesChanged", new { VehicleIdList = new[] { vehicleBase.VehicleId }, ChangeType = "Add" }, pushes);
        return ToToken(vehicleBase);
    }

    private JToken DeleteVehicle(JToken data, List<Action> pushes)
    {
        var ids = Required<List<int>>(data, "VehicleIds").Where(_vehicles.ContainsKey).Distinct().ToList();
        foreach (var id in ids)
        {
            _vehicles.Remove(id);
            foreach (var group in _state.Groups)
                group.VehicleIdList.Remove(id);
        }
        if (ids.Count > 0)
            PushToAll("VehiclesChanged", new { VehicleIdList = ids, ChangeType = "Delete" }, pushes);
        return null;
    }

    private void PushToAll(string name, object data, List<Action> pushes)
    {
        var all = _connections.ToArray();
        pushes.Add(() => { foreach (var c in all) c.Push(name, data); });
    }
}
