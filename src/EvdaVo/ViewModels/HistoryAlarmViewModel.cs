/*
 * Drives the history alarm query screen. The user picks a vehicle, a time range (preset to the
 * last three days) and any of eighteen alarm types. Query sends the selected type codes to
 * AlarmManager, reports timing or failure through Message, and publishes the results newest first.
 * Selecting an alarm in the result list moves the map center to that alarm's location.
 * AlarmTypeItem wraps one alarm type with a bindable selection flag, and SelectAllType pushes one
 * value into every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Caliburn.Micro;
using AlreTraServiceSystem.DomainModel;
using EvdaVo.Models;
using Telerik.Windows.Controls.Map;
using AlreTraCommon;

namespace EvdaVo.ViewModels
{
    public class HistoryAlarmViewModel : PropertyChangedBase
    {
        public HistoryAlarmViewModel()
        {
            // Without a vehicle, CanQuery stays false until one is chosen from VehicleList.
            init();
        }
        public HistoryAlarmViewModel(Vehicle selectedVehicle)
        {
            SelectedVehicle = selectedVehicle;
            init();
        }

        private void init()
        {
            // Both times are taken from separate DateTime.Now calls when the view model is built,
            // so the range ends at creation time, not query time.
            BeginTime = DateTime.Now.AddDays(-3);   //默认为3天前
            EndTime = DateTime.Now;

            //添加所有考虑的报警类型
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.SOSAlarm));  //紧急报警
            // Every item starts with IsSelected false. Until the user ticks types or
            // SelectAllType, Query sends an empty type list.
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.CutPowerAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.VibrationAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.EnteranceAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.ExitAreaAlarm));

            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.OverSpeedAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.OutOfRouteAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.OutOfTimeAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.ParkingOvertimeAlarm));

            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.GPSAntennaCutOffAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.GPSAntennaShortCircuitAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.ExceedCumulativeDrivingAlarm));

            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.AccCloseAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.SleepDrivingAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.UnknownDriverDrivingAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.ForceMovingAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.TireExceptionAlarm));
            _alarmTypeItemList.Add(new AlarmTypeItem(AlarmType.LowVoltageAlarm));
        }

        /// <summary>
        /// 车辆列表
        /// </summary>
        public IEnumerable<Vehicle> VehicleList
        {
            get { return VehicleManager.Instance.GetVehicleList(); }
        }

        private Vehicle _selectedVehicle;
        /// <summary>
        /// 当前选择的车辆
        /// </summary>
        public Vehicle SelectedVehicle
        {
            get { return _selectedVehicle; }
            set
            {
                _selectedVehicle = value;
                NotifyOfPropertyChange(() => SelectedVehicle);

                // Caliburn.Micro binds CanQuery as the guard of Query, so this notification is
                // what enables or disables the query action.
                NotifyOfPropertyChange(() => CanQuery);     //车辆不为空才可查询
            }
        }

        /// <summary>
        /// 获取页面标题
        /// </summary>
        public string Title
        {
            // PlateNumber and owner Name are read through VehicleBase and VehicleOwner, so both
            // must be non-null on any selected vehicle. The setter of SelectedVehicle does not
            // notify Title; Query does.
            get { return "历史报警 " + (SelectedVehicle == null ? "" : SelectedVehicle.VehicleBase.PlateNumber + " (" + SelectedVehicle.VehicleOwner.Name + ")"); }
        }

        private DateTime _beginTime;
        /// <summary>
        /// 查询开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get { return _beginTime; }
            set
            {
                _beginTime = value;
                NotifyOfPropertyChange(() => BeginTime);
            }
        }

        private DateTime _endTime;
        /// <summary>
        /// 查询结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                NotifyOfPropertyChange(() => EndTime);
            }
        }

        private String _message;
        /// <summary>
        /// 显示查询的状态信息
        /// </summary>
        public String Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyOfPropertyChange(() => Message);
            }
        }

        private bool _selectAllType;
        /// <summary>
        /// 指示是否全选查询的报警类别
        /// </summary>
        public bool SelectAllType
        {
            get { return _selectAllType; }
            set 
            {
                // Setting this overwrites every item's IsSelected. Ticking items one by one never
                // updates SelectAllType back.
                _selectAllType = value;
                NotifyOfPropertyChange(() => SelectAllType);
                //执行操作
                _alarmTypeItemList.ForEach(a => a.IsSelected = _selectAllType);
            }
        }

        private List<AlarmTypeItem> _alarmTypeItemList = new List<AlarmTypeItem>();
        /// <summary>
        /// 获取查询的报警类型列表
        /// </summary>
        public IEnumerable<AlarmTypeItem> AlarmTypeItemList
        {
            get { return _alarmTypeItemList; }

        }

        private IEnumerable<Alarm> _alarmList;
        /// <summary>
        /// 获取历史车辆状态信息
        /// </summary>
        public IEnumerable<Alarm> AlarmList
        {
            get { return _alarmList; }
            private set
            {
                _alarmList = value;
                NotifyOfPropertyChange(() => AlarmList);
            }
        }
        #region 地图

        /// <summary>
        /// Initial map center, kept until an alarm is selected.
        /// </summary>
        private Location _center = new Location(30.628487, 104.047602);
        /// <summary>
        /// 地图中心位置
        /// </summary>
        public Location Center
        {
            get { return _center; }
            set
            {
                _center = value;
                NotifyOfPropertyChange(() => Center);
            }
        }



        private Alarm _selectedAlarm;
        /// <summary>
        /// 当前选择的报警
        /// </summary>
        public Alarm SelectedAlarm
        {
            get { return _selectedAlarm; }
            set
            {
                _selectedAlarm = value;
                NotifyOfPropertyChange(() => SelectedAlarm);
                // Only a non-null selection recenters the map. Clearing the selection leaves the
                // map where it was.
                if (_selectedAlarm != null)
                {
                    // Requires LocationReport and its VehicleLocation to be present on the alarm.
                    Center = _selectedAlarm.LocationReport.VehicleLocation.Location;    //定位车辆
                }
            }
        }
        #endregion

        /// <summary>
        /// 查询历史报警
        /// </summary>
        public async void Query()
        {
            Message = "正在查询历史报警……";
            // Refreshes the title so it shows the vehicle actually being queried.
            NotifyOfPropertyChange(() => Title);
            // Clears old results so they are not shown while the new query runs.
            AlarmList = null;

            //检查查询的类型
            var queryTypeList = _alarmTypeItemList.Where(a => a.IsSelected).Select(a => a.AlarmType).ToList();

            //查询
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // SelectedVehicle is not null-checked here. The CanQuery guard is what keeps Query
            // from running without a vehicle.
            Result<IEnumerable<Alarm>> result = await AlarmManager.Instance.GetHistoryAlarm(SelectedVehicle.VehicleBase.VehicleId, BeginTime, EndTime, queryTypeList);
            sw.Stop();

            // The elapsed time covers only the awaited manager call. This text is replaced below
            // when the result reports failure.
            Message = "查询成功,耗时 " + sw.ElapsedMilliseconds + " 毫秒";

            if (!result.IsSuccessed)
            {
                //打断操作
                Message = "查询失败: " + result.ErrorMessage;
                return;
            }

            //加载结果
            // Results are shown newest first by report time.
            AlarmList = result.Value.OrderByDescending(a => a.LocationReport.ReportTime).ToList();
        }

        /// <summary>
        /// 指示是否可以查询（可以添加其它约束条件）
        /// </summary>
        public bool CanQuery
        {
            // Only the vehicle is checked. Time order and an empty type selection are left to the
            // query itself.
            get { return SelectedVehicle != null; }
        }
    }

    /// <summary>
    /// 报警类型选择项
    /// </summary>
    public class AlarmTypeItem : PropertyChangedBase
    {
        /// <summary>
        /// The type is given at construction and IsSelected starts false.
        /// </summary>
        public AlarmTypeItem(AlarmType alarmType)
        {
            _alarmType = alarmType;
        }

        private AlarmType _alarmType;
        /// <summary>
        /// 监控显示的报警类型
        /// </summary>
        public AlarmType AlarmType
        {
            get { return _alarmType; }
            set
            {
                _alarmType = value;
                NotifyOfPropertyChange(() => AlarmType);
            }
        }

        private bool _isSelected;
        /// <summary>
        /// 指示是否选择当前的类型项
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }
    }
}
