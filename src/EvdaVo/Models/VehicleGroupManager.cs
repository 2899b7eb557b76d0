/*
 * Keeps one in-memory tree of vehicle groups: a root "全部车辆" group that holds the vehicle manager's
 * whole vehicle list, with each custom group from GroupStore as its sub-group. InitDataAsync has
 * to finish first, because the add and delete paths read the first list entry as that root. Adding
 * or deleting a group calls GroupStore and, only on success, mirrors the change in the tree.
 * Renaming and changing a group's vehicles only call the store and leave the local groups as they
 * are.
 */
using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace EvdaVo.Models
{
    /// <summary>
    /// 车辆分组管理
    /// </summary>
    public class VehicleGroupManager
    {
        #region Instance
        /// <summary>
        /// The single shared instance; the private constructor stops any other instance being made.
        /// </summary>
        public static readonly VehicleGroupManager Instance = new VehicleGroupManager();

        private VehicleGroupManager() { }
        #endregion

        #region Private Property
        private ObservableCollection<VehicleGroup> _vehicleGroupList = new ObservableCollection<VehicleGroup>();
        #endregion

        #region Public Method
        public async Task<Result> InitDataAsync()
        {
            // Clearing first means a repeated init rebuilds the list instead of adding a second
            // root. If the store call then fails, the list stays empty and later First() calls
            // throw.
            _vehicleGroupList.Clear();

            var result = await GroupStore.Instance.GetGroupList();
            if (!result.IsSuccessed)
            {
                return new Result(false, result.ErrorMessage);
            }

            var allCar = new VehicleGroup(false) { GroupName = "全部车辆" };
            // The as cast gives null when the returned collection is not an
            // ObservableCollection<Vehicle>.
            allCar.VehicleList = VehicleManager.Instance.GetVehicleList() as ObservableCollection<Vehicle>;
            _vehicleGroupList.Add(allCar);

            foreach (var group in result.Value)
            {
                addGroup(group);
            }

            return new Result(true);
        }

        /// <summary>
        /// 获取车辆组列表
        /// </summary>
        public IEnumerable<VehicleGroup> VehicleGroupList
        {
            get { return _vehicleGroupList; }
        }

        /// <summary>
        /// 添加自定义车辆组
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public async Task<Result> AddCustomGroup(String groupName)
        {
            var result = await GroupStore.Instance.AddGroup(groupName);
            if (result.IsSuccessed)
            {
                addGroup(result.Value);
            }

            // A new Result is built from only the success flag and message, so the created group
            // is not returned to the caller.
            return new Result(result.IsSuccessed, result.ErrorMessage);
        }

        /// <summary>
        /// 删除自定义车辆组
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public async Task<Result> DeleteCustomGroup(int groupId)
        {
            var result = await GroupStore.Instance.DeleteGroup(groupId);
            if (result.IsSuccessed)
            {
                // The group is looked up by id among the root's sub-groups only.
                var vgroup = _vehicleGroupList.First().SubGroupList.FirstOrDefault(g => g.GroupId == groupId);
                _vehicleGroupList.First().SubGroupList.Remove(vgroup);
                IoC.Get<IEventAggregator>().Unsubscribe(vgroup); //删除的组不再处理消息
            }

            return result;
        }

        public async Task<Result> UpdateVehicleGroup(int groupId, string groupName)
        {
            // Only the store is updated; the matching local group keeps its old GroupName.
            return await GroupStore.Instance.UpdateGroup(groupId, groupName);
        }

        /// <summary>
        /// 向组中添加车辆
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="vehicleIdList"></param>
        /// <returns></returns>
        public async Task<Result> AddVehicleToGroup(int groupId, IEnumerable<int> vehicleIdList)
        {
            // The local VehicleList of the group is not changed here.
            return await GroupStore.Instance.AddVehiclesToGroup(groupId, vehicleIdList);
        }

        /// <summary>
        /// 向组中移除车辆
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="vehicleIdList"></param>
        /// <returns></returns>
        public async Task<Result> RemoveVehicleFromGroup(int groupId, IEnumerable<int> vehicleIdList)
        {
            return await GroupStore.Instance.RemoveVehiclesFromGroup(groupId, vehicleIdList);
        }
        #endregion

        #region Private Method
        private void addGroup(Group group)
        {
            // Duplicates are ignored by GroupId: if a group with id 5 is already a sub-group, a
            // second group 5 adds nothing.
            var existingGroup = _vehicleGroupList.First().SubGroupList.FirstOrDefault(g => g.GroupId == group.GroupId);
            if( existingGroup != null)    return;

            var vehicleGroup = new VehicleGroup(true) { GroupId = group.GroupId, GroupName = group.GroupName };
            // Each id is turned into a vehicle through VehicleManager, keeping the order of
            // VehicleIdList.
            group.VehicleIdList.ForEach(vId => vehicleGroup.VehicleList.Add(VehicleManager.Instance.GetVehicleById(vId)));

            _vehicleGroupList.First().SubGroupList.Add(vehicleGroup); //默认都添加到组中
        }
        #endregion
    }
}
