// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): history alarms on the
// vehicle server.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraServiceSystem.DomainModel
{
    public class AlarmStore
    {
        public static readonly AlarmStore Instance = new AlarmStore();

        private AlarmStore() { }

        /// <summary>
        /// The alarms of a vehicle (-1: every vehicle) between two times, of the listed types
        /// (null: every type; an empty list: none).
        /// </summary>
        public async Task<Result<IEnumerable<Alarm>>> GetHistoryAlarm(int vehicleId, DateTime beginTime, DateTime endTime, List<AlarmType> typeList)
        {
            var result = await ServerAccess.Request<List<Alarm>>("GetHistoryAlarm",
                new { VehicleId = vehicleId, BeginTime = beginTime, EndTime = endTime, AlarmTypes = typeList });
            return new Result<IEnumerable<Alarm>>(result.IsSuccessed, result.ErrorMessage,
                result.IsSuccessed ? (IEnumerable<Alarm>)(result.Value ?? new List<Alarm>()) : null);
        }
    }
}
