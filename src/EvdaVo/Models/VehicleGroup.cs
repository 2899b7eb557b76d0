/*
 * Models a named group of vehicles that keeps its membership in step with the server through
 * VehicleGroupManager. Each instance subscribes itself to the shared event aggregator when it is
 * constructed, so every group receives every MoveToGroupMessage and VehiclesChangedMessage.
 * Removals update the local list before the server call and undo it on failure, while additions
 * update the local list only after the server succeeds. Failures are published back on the
 * aggregator as text messages, and a non-customized group with GroupId -1 ignores both message
 * types.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using AlreTraServiceSystem.DomainModel.Messages;

namespace EvdaVo.Models
{
    public class VehicleGroup : PropertyChangedBase, IHandle<MoveToGroupMessage>, IHandle<VehiclesChangedMessage>
    {
        private string _groupName;
        public VehicleGroup(bool isCustomized = true)
        {
            VehicleList = new ObservableCollection<Vehicle>();
            SubGroupList = new ObservableCollection<VehicleGroup>();
            IsCustomized = isCustomized;
            if(!IsCustomized)
            {
                GroupId = -1;
            }
            IoC.Get<IEventAggregator>().Subscribe(this);
        }

        public int GroupId { get; set; } //未分组组的GroupId为-1

        public bool IsCustomized { get; private set; }

        public string GroupName
        {
            get
            {
                return _groupName;
            }

            set
            {
                _groupName = value;
                NotifyOfPropertyChange(() => GroupName);
            }
        }

        public ObservableCollection<Vehicle> VehicleList { get; set; }

        public ObservableCollection<VehicleGroup> SubGroupList { get; private set; }

        /// <summary>
        /// Sends only the vehicle ids to the server. A null or empty list makes no call, so
        /// VehicleList never shows a vehicle that the server has not accepted.
        /// </summary>
        async void addVehicles(List<Vehicle> addList)
        {
            if (addList != null && addList.Count() >= 1)
            {
                Result result =
                    await
                    VehicleGroupManager.Instance.AddVehicleToGroup(this.GroupId, addList.Select(v => v.VehicleBase.VehicleId).ToList());
                if (result.IsSuccessed)
                {
                    addList.ForEach(this.VehicleList.Add);
                }
                else
                {
                    IoC.Get<IEventAggregator>().Publish($"添加车辆到车组\"{this.GroupName}\"失败：{result.ErrorMessage}");
                }
            }
        }

        /// <summary>
        /// The caller has already taken these vehicles out of VehicleList. On failure they are
        /// appended again at the end of the list rather than at their former positions.
        /// </summary>
        async void removeVehicles(List<Vehicle> removeList)
        {
            if (removeList != null && removeList.Count() >= 1)
            {
                Result result =
                    await
                    VehicleGroupManager.Instance.RemoveVehicleFromGroup(this.GroupId, removeList.Select(v => v.VehicleBase.VehicleId).ToList());
                if (result.IsSuccessed)
                {
                    removeList.ForEach(v => VehicleList.Remove(v));
                }
                else
                {
                    removeList.ForEach(this.VehicleList.Add); //失败则放回组中
                    IoC.Get<IEventAggregator>().Publish($"从车组\"{this.GroupName}\"移除车辆失败：{result.ErrorMessage}");
                }
            }
        }

        /// <summary>
        /// The same message reaches every group. The group whose GroupId equals DesGroupId adds the
        /// vehicles, and each other customized group removes whichever of them it holds. For
        /// example, moving vehicle 7 from group 2 to group 5 makes group 5 add it and group 2
        /// remove it, while group 3 finds nothing and makes no server call.
        /// </summary>
        public void Handle(MoveToGroupMessage message)
        {
            if(!IsCustomized)//未分组组不添加。
                return;
            if (this.GroupId != message.DesGroupId)//移出。
            {
                List<Vehicle> vList = new List<Vehicle>();
                // Vehicles are dropped from the local list before the server call and put back if
                // the server rejects the removal; only those actually present are sent to the
                // server.
                foreach (var v in message.VehicleList)
                {
                    if (VehicleList.Remove(v))
                    {
                        vList.Add(v);
                    }
                }
                removeVehicles(vList);
            }
            else//添加
            {
                List<Vehicle> vList = new List<Vehicle>();
                // Vehicles the group already holds are skipped, so they are neither sent to the
                // server nor listed twice.
                foreach (var v in message.VehicleList)
                {
                    if (!this.VehicleList.Contains(v))
                    {
                        vList.Add(v);
                    }
                }
                addVehicles(vList);
            }
        }

        /// <summary>
        /// On Delete, every customized group asks the server to remove all the ids, even ones it
        /// does not hold. It drops local matches only if that call succeeds and ignores other
        /// change types.
        /// </summary>
        public async void Handle(VehiclesChangedMessage message)
        {
            if (IsCustomized)
            {
                if (message.ChangeType == ChangeType.Delete)
                {
                    Result result = await VehicleGroupManager.Instance.RemoveVehicleFromGroup(this.GroupId, message.VehicleIdList);
                    if (result.IsSuccessed)
                    {
                        message.VehicleIdList.ToList().ForEach(this.RemoveVehicleById); //Answer some runtime error if use for each .
                    }
                }
            }
        }

        /// <summary>
        /// An unknown id makes FirstOrDefault return null, and removing null leaves the list
        /// unchanged.
        /// </summary>
        private  void RemoveVehicleById(int vId)
        {
            this.VehicleList.Remove(
                    VehicleList.FirstOrDefault(v => v.VehicleBase.VehicleId == vId));
        }
    }
}
