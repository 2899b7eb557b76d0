// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): vehicles' base data on
// the vehicle server.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraServiceSystem.DomainModel
{
    public class VehicleBaseStore
    {
        public static readonly VehicleBaseStore Instance = new VehicleBaseStore();

        private VehicleBaseStore() { }

        /// <summary>The base data of the listed vehicles; null lists the whole fleet.</summary>
        public async Task<Result<IEnumerable<VehicleBase>>> GetVehicleBases(IEnumerable<int> vehicleIdList = null)
        {
            var result = await ServerAccess.Request<List<VehicleBase>>("GetVehicleBases",
                new { VehicleIds = vehicleIdList == null ? null : vehicleIdList.ToList() });
            return new Result<IEnumerable<VehicleBase>>(result.IsSuccessed, result.ErrorMessage, result.Value);
        }

        /// <summary>Saves the vehicle's base data; the server then pushes it to every client.</summary>
        public async Task<Result> Update(VehicleBase vehicleBase)
        {
            return await ServerAccess.Request("UpdateVehicleBase", vehicleBase);
        }
    }
}
