// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): vehicles' service
// data on the vehicle server.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraServiceSystem.DomainModel
{
    public class ServiceInfoStore
    {
        public static readonly ServiceInfoStore Instance = new ServiceInfoStore();

        private ServiceInfoStore() { }

        /// <summary>The service data of the listed vehicles; null lists the whole fleet's.</summary>
        public async Task<Result<IEnumerable<ServiceInfo>>> GetServices(IEnumerable<int> vehicleIdList = null)
        {
            var result = await ServerAccess.Request<List<ServiceInfo>>("GetServices",
                new { VehicleIds = vehicleIdList == null ? null : vehicleIdList.ToList() });
            return new Result<IEnumerable<ServiceInfo>>(result.IsSuccessed, result.ErrorMessage, result.Value);
        }

        /// <summary>Saves the service data; the server then pushes it to every client.</summary>
        public async Task<Result> Update(ServiceInfo serviceInfo)
        {
            return await ServerAccess.Request("UpdateServiceInfo", serviceInfo);
        }
    }
}
