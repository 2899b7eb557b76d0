/*
 * Left-docked tool screen that lists vehicles by group and manages custom groups. SelectedGroup
 * drives the list. Changing it clears the multi-selection copied from the grid by
 * SelectedVehicleListChanged. After each group or selection change, notifyPropertyChanged
 * refreshes the four Can* guards. Single-vehicle selection and group moves are published as event
 * aggregator messages. Assigning DesGroup triggers the move and then resets itself, which
 * RemoveFromGroup reuses with the first group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreTraUI;
using Caliburn.Micro;
using Telerik.Windows.Controls;
using EvdaVo.Views;
using AlreTraCommon;
using Telerik.Windows.Controls.GridView;

namespace EvdaVo.ViewModels
{
    [DockScreen(Contract = "Vehicle", Type = DockType.Tool, Side = DockSide.Left)]
    public class VehicleListViewModel : TelerikDockScreen
    {
        private Models.Vehicle _selectedVehicle;
        /// <summary>
        /// 选择的车辆
        /// </summary>
        public Models.Vehicle SelectedVehicle
        {
            get { return _selectedVehicle; }
            set
            {
                _selectedVehicle = value;
                // The selection message is published before the property notification, so
                // subscribers see the new vehicle first.
                IoC.Get<IEventAggregator>().Publish(new SelectedVehicleMessage(_selectedVehicle));
                NotifyOfPropertyChange(() => SelectedVehicle);
            }
        }


        private Models.VehicleGroup _selectedGroup;

        /// <summary>
        /// First throws if the group manager holds no groups, so at least one group must exist
        /// before this screen is built.
        /// </summary>
        public VehicleListViewModel()
            : base("SCREEN_VEHICLE_LIST")
        {
            //加载车组
            SelectedGroup = VehicleGroupList.First();   //默认第一个
        }

        public IEnumerable<Models.VehicleGroup> VehicleGroupList
        {
            get { return Models.VehicleGroupManager.Instance.VehicleGroupList; }
        }

        /// <summary>
        /// 选择的车组
        /// </summary>
        public Models.VehicleGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                _selectedGroup = value;
                NotifyOfPropertyChange(() => SelectedGroup);

                // The old grid selection belongs to the previous group, so it is dropped. Nulling
                // it also re-runs the guard notifications.
                SelectedVehicleList = null;
                notifyPropertyChanged();
            }
        }


        private List<Models.Vehicle> _selectedVehicleList;
        /// <summary>
        /// 当前选择的车辆列表
        /// </summary>
        public List<Models.Vehicle> SelectedVehicleList
        {
            get { return _selectedVehicleList; }
            set
            {
                _selectedVehicleList = value;
                NotifyOfPropertyChange(() => SelectedVehicleList);

                notifyPropertyChanged();
            }
        }

        private RadGridView _grid;
        /// <summary>
        /// Only the first grid passed in is kept. Later Loaded calls are ignored.
        /// </summary>
        public void GridViewLoaded(RadGridView grid)
        {
            if (_grid == null)
            {
                _grid = grid;
            }
        }
        /// <summary>
        /// 当选择的车辆改变时调用
        /// </summary>
        public void SelectedVehicleListChanged()
        {
            if (_grid == null)
            {
                return;
            }

            // Copies the grid's current SelectedItems into a new list. Every selected item must be
            // a Models.Vehicle, or Cast throws.
            SelectedVehicleList = _grid.SelectedItems.Cast<Models.Vehicle>().ToList();
        }

        /// <summary>
        /// 指示当前是否可以移动车组
        /// </summary>
        public bool CanMove
        {
            get { return _selectedVehicleList != null && _selectedVehicleList.Count > 0; }
        }

        #region 移动到组

        private Models.VehicleGroup _desGroup;
        /// <summary>
        /// 目标组
        /// </summary>
        public Models.VehicleGroup DesGroup
        {
            get { return _desGroup; }
            set
            {
                _desGroup = value;
                NotifyOfPropertyChange(() => DesGroup);

                //触发移动组操作
                if (_desGroup != null)
                {
                    // A move fires only for a non-null target. Assigning null afterwards re-enters
                    // this setter and merely notifies, so the same group can be chosen again next
                    // time. Clearing the grid selection requires GridViewLoaded to have run.
                    moveToGroup();
                    DesGroup = null;
                    _grid.SelectedItems.Clear();
                }
            }
        }

        /// <summary>
        /// 移动到指定组
        /// </summary>
        private void moveToGroup()
        {
            // Hands the current selection list object and the target group id to subscribers,
            // which do the actual move.
            IoC.Get<IEventAggregator>().Publish(new MoveToGroupMessage(_selectedVehicleList, DesGroup.GroupId));
        }

        #endregion

        #region 删除组

        /// <summary>
        /// 删除组
        /// </summary>
        public void DeleteGroup()
        {
            IoC.Get<IWindowManager>().Confirm("提醒", "确认删除车组\"" + _selectedGroup.GroupName + "\"?", async () =>
            {
                // The group to delete is read from _selectedGroup when the callback runs.
                Result result = await Models.VehicleGroupManager.Instance.DeleteCustomGroup(_selectedGroup.GroupId);

                if (result.IsSuccessed)
                {
                    // After a successful delete, the view falls back to the first group, just as
                    // it does at construction.
                    SelectedGroup = VehicleGroupList.First();
                }
                else
                {
                    IoC.Get<IWindowManager>().Alert("提醒", "删除车组\"" + SelectedGroup.GroupName + "\"失败：\n" + result.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// 指示当前是否可以删除组
        /// </summary>
        public bool CanDeleteGroup
        {
            get { return _selectedGroup != null && _selectedGroup.IsCustomized; }
        }
        #endregion

        #region 添加组
        public void AddGroup()
        {
            new AddOrUpdateVehicleGroupView(null).ShowDialog();
        }
        #endregion

        #region 修改组名

        public void UpdateGroup()
        {
            
            new AddOrUpdateVehicleGroupView(SelectedGroup).ShowDialog();
        }

        public bool CanUpdateGroup
        {
            get { return _selectedGroup != null && _selectedGroup.IsCustomized; }
        }
        #endregion

        #region 移除组

        public void RemoveFromGroup()
        {
            // Removing means moving to the first group, through the DesGroup setter. If there are
            // no groups, FirstOrDefault gives null and nothing moves.
            DesGroup = VehicleGroupList.FirstOrDefault();
        }

        public bool CanRemoveFromGroup
        {
            get
            {
                if (_selectedVehicleList == null || _selectedVehicleList.Count == 0)
                {
                    return false;
                }
                // Vehicles already shown under the first group cannot be removed from it. The
                // comparison is by reference.
                if (SelectedGroup == VehicleGroupList.FirstOrDefault())
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region 辅助方法

        /// <summary>
        /// Shared by the SelectedGroup and SelectedVehicleList setters, because the four guards
        /// depend on both values.
        /// </summary>
        private void notifyPropertyChanged()
        {
            NotifyOfPropertyChange(() => CanDeleteGroup);
            NotifyOfPropertyChange(() => CanMove);
            NotifyOfPropertyChange(() => CanRemoveFromGroup);
            NotifyOfPropertyChange(() => CanUpdateGroup);
        }
        #endregion

    }
}
