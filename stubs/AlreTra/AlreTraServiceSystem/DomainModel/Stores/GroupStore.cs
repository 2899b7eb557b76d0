// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): the custom vehicle
// groups on the vehicle server.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraServiceSystem.DomainModel
{
    public class GroupStore
    {
        public static readonly GroupStore Instance = new GroupStore();

        private GroupStore() { }

        public async Task<Result<IEnumerable<Group>>> GetGroupList()
        {
            var result = await ServerAccess.Request<List<Group>>("GetGroupList", null);
            return new Result<IEnumerable<Group>>(result.IsSuccessed, result.ErrorMessage, result.Value);
        }

        /// <summary>Makes a new, empty group; the value is the group the server made (with its id).</summary>
        public async Task<Result<Group>> AddGroup(string groupName)
        {
            return await ServerAccess.Request<Group>("AddGroup", new { GroupName = groupName });
        }

        public async Task<Result> DeleteGroup(int groupId)
        {
            return await ServerAccess.Request("DeleteGroup", new { GroupId = groupId });
        }

        /// <summary>Renames the group.</summary>
        public async Task<Result> UpdateGroup(int groupId, string groupName)
        {
            return await ServerAccess.Request("UpdateGroup", new { GroupId = groupId, GroupName = groupName });
        }

        public async Task<Result> AddVehiclesToGroup(int groupId, IEnumerable<int> vehicleIdList)
        {
            return await ServerAccess.Request("AddVehiclesToGroup",
                new { GroupId = groupId, VehicleIds = vehicleIdList.ToList() });
        }

        public async Task<Result> RemoveVehiclesFromGroup(int groupId, IEnumerable<int> vehicleIdList)
        {
            return await ServerAccess.Request("RemoveVehiclesFromGroup",
                new { GroupId = groupId, VehicleIds = vehicleIdList.ToList() });
        }
    }
}
