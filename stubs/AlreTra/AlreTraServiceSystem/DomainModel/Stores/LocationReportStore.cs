// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): vehicles' positions on
// the vehicle server: last positions, history tracks, and the subscription to live reports.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreTraCommon;
using ClientServer;

namespace AlreTraServiceSystem.DomainModel
{
    public class LocationReportStore
    {
        public static readonly LocationReportStore Instance = new LocationReportStore();

        private LocationReportStore() { }

        private class LastLocationAnswer
        {
            public List<LocationReport> Reports { get; set; }
            public List<OnlineStatus> OnlineStatus { get; set; }
        }

        private class HistoryTrackAnswer
        {
            public List<LocationReport> Reports { get; set; }
            public List<ParkingReport> Parkings { get; set; }
        }

        /// <summary>
        /// The last report and the online status of the listed vehicles (null: the whole fleet).
        /// A vehicle that never reported has no report but has a status.
        /// </summary>
        public async Task<Result<Tuple<IEnumerable<LocationReport>, IEnumerable<OnlineStatus>>>> GetVehicleLastLocation(IEnumerable<int> vehicleIdList = null)
        {
            var result = await ServerAccess.Request<LastLocationAnswer>("GetVehicleLastLocation",
                new { VehicleIds = vehicleIdList == null ? null : vehicleIdList.ToList() });
            if (!result.IsSuccessed)
                return new Result<Tuple<IEnumerable<LocationReport>, IEnumerable<OnlineStatus>>>(false, result.ErrorMessage);
            var answer = result.Value ?? new LastLocationAnswer();
            return new Result<Tuple<IEnumerable<LocationReport>, IEnumerable<OnlineStatus>>>(
                Tuple.Create<IEnumerable<LocationReport>, IEnumerable<OnlineStatus>>(
                    answer.Reports ?? new List<LocationReport>(), answer.OnlineStatus ?? new List<OnlineStatus>()));
        }

        /// <summary>The reports (route points) and the stops of a vehicle between two times.</summary>
        public async Task<Result<Tuple<IEnumerable<LocationReport>, IEnumerable<ParkingReport>>>> GetHistoryTrack(int vehicleId, DateTime startTime, DateTime endTime)
        {
            var result = await ServerAccess.Request<HistoryTrackAnswer>("GetHistoryTrack",
                new { VehicleId = vehicleId, BeginTime = startTime, EndTime = endTime });
            if (!result.IsSuccessed)
                return new Result<Tuple<IEnumerable<LocationReport>, IEnumerable<ParkingReport>>>(false, result.ErrorMessage);
            var answer = result.Value ?? new HistoryTrackAnswer();
            return new Result<Tuple<IEnumerable<LocationReport>, IEnumerable<ParkingReport>>>(
                Tuple.Create<IEnumerable<LocationReport>, IEnumerable<ParkingReport>>(
                    answer.Reports ?? new List<LocationReport>(), answer.Parkings ?? new List<ParkingReport>()));
        }

        /// <summary>
        /// Asks the server to push every vehicle's live reports, online status and alarms to this
        /// client (DynamicDataCenter publishes them). Made again whenever the link comes back.
        /// </summary>
        public async Task<Result> SubscribeVehicles()
        {
            var server = ServerAccess.Server;
            server.ConnectionChanged -= resubscribe;
            server.ConnectionChanged += resubscribe;
            var result = await ServerAccess.Request("SubscribeVehicles", new { VehicleIds = (List<int>)null });
            if (!result.IsSuccessed)
                Logger.Error("订阅车辆实时数据失败:" + result.ErrorMessage);
            return result;
        }

        private async void resubscribe(bool connected, Server server)
        {
            if (!connected)
                return;
            var result = await server.Request("SubscribeVehicles", new { VehicleIds = (List<int>)null });
            if (!result.IsSuccessed)
                Logger.Error("重新订阅车辆实时数据失败:" + result.ErrorMessage);
        }
    }
}
