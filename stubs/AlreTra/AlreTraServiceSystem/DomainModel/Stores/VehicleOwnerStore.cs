// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): vehicles' owners on
// the vehicle server.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraServiceSystem.DomainModel
{
    public class VehicleOwnerStore
    {
        public static readonly VehicleOwnerStore Instance = new VehicleOwnerStore();

        private VehicleOwnerStore() { }

        /// <summary>The owners of the listed vehicles; null lists the whole fleet's.</summary>
        public async Task<Result<IEnumerable<VehicleOwner>>> GetVehicleOwners(IEnumerable<int> vehicleIdList = null)
        {
            var result = await ServerAccess.Request<List<VehicleOwner>>("GetVehicleOwners",
                new { VehicleIds = vehicleIdList == null ? null : vehicleIdList.ToList() });
            return new Result<IEnumerable<VehicleOwner>>(result.IsSuccessed, result.ErrorMessage, result.Value);
        }

        /// <summary>Saves the owner; the server then pushes it to every client.</summary>
        public async Task<Result> Update(VehicleOwner vehicleOwner)
        {
            return await ServerAccess.Request("UpdateVehicleOwner", vehicleOwner);
        }
    }
}
