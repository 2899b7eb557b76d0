/*
 * Client-side view of one vehicle, bundling its base, owner and service records with live state.
 * That state covers online status, last location report, alarm flag and text, selection, map
 * visibility, and info-window state. Every property except InfoWindowCenter raises change
 * notification. IsShowOnMap also publishes a VehicleToMapMessage carrying the new value.
 * AlarmManager sets HasAlarm, AlarmInfo and LastReport when an alarm arrives, and ClearAllAlarm
 * resets the first two.
 */
using System.Windows;
using Caliburn.Micro;
using AlreTraServiceSystem.DomainModel;
using System.Collections.ObjectModel;

namespace EvdaVo.Models
{
    /// <summary>
    /// 客户端车辆对象
    /// </summary>
    public class Vehicle : PropertyChangedBase
    {
        #region 字段属性
        private VehicleBase _vehicleBase;
        /// <summary>
        /// 车辆基本信息
        /// </summary>
        public VehicleBase VehicleBase
        {
            get { return _vehicleBase; }
            set
            {
                _vehicleBase = value;
                NotifyOfPropertyChange(() => VehicleBase);
            }
        }

        private VehicleOwner _vehicleOwner;
        /// <summary>
        /// 车辆车主信息
        /// </summary>
        public VehicleOwner VehicleOwner
        {
            get { return _vehicleOwner; }
            set
            {
                _vehicleOwner = value;
                NotifyOfPropertyChange(() => VehicleOwner);
            }
        }

        private ServiceInfo _serviceInfo;
        /// <summary>
        /// 车辆服务信息
        /// </summary>
        public ServiceInfo ServiceInfo
        {
            get { return _serviceInfo; }
            set
            {
                _serviceInfo = value;
                NotifyOfPropertyChange(() => ServiceInfo);
            }
        }

        /// <summary>
        /// Also overwritten by AlarmManager.Handle with each alarm's location report.
        /// </summary>
        private LocationReport _lastReport;
        /// <summary>
        /// 最新的位置汇报
        /// </summary>
        public LocationReport LastReport
        {
            get { return _lastReport; }
            set
            {
                _lastReport = value;
                NotifyOfPropertyChange(() => LastReport);
            }
        }

        /// <summary>
        /// Three states: true, false, and null, which is the starting value.
        /// </summary>
        private bool? _isOnline;
        /// <summary>
        /// 是否处于实时在线状态
        /// </summary>
        public bool? IsOnline
        {
            get { return _isOnline; }
            set
            {
                _isOnline = value;
                NotifyOfPropertyChange(() => IsOnline);
            }
        }

        /// <summary>
        /// SelectedVehicleMessage keeps at most one vehicle selected by clearing the previous one
        /// before setting this flag.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// 车辆是否被选中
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

        /// <summary>
        /// Set true by AlarmManager.Handle and false by AlarmManager.ClearAllAlarm.
        /// </summary>
        private bool _hasAlarm;
        /// <summary>
        /// 是否有告警
        /// </summary>
        public bool HasAlarm
        {
            get { return _hasAlarm; }
            set
            {
                _hasAlarm = value;
                NotifyOfPropertyChange(() => HasAlarm);
            }
        }

        /// <summary>
        /// Starts as "无", the same text ClearAllAlarm restores, so a cleared vehicle shows the same
        /// text as one that never had an alarm.
        /// </summary>
        private string _alarmInfo = "无";
        /// <summary>
        /// 告警信息
        /// </summary>
        public string AlarmInfo
        {
            get { return _alarmInfo; }
            set
            {
                _alarmInfo = value;
                NotifyOfPropertyChange(() => AlarmInfo);
            }
        }

        private bool _isShowOnMap;
        /// <summary>
        /// 是否显示在地图上
        /// </summary>
        public bool IsShowOnMap
        {
            get { return _isShowOnMap; }
            set
            {
                // The message is published on every set, even when the value is unchanged, and
                // carries the new value as IsAdd.
                _isShowOnMap = value;
                NotifyOfPropertyChange(() => IsShowOnMap);
                //发消息
                IoC.Get<IEventAggregator>().Publish(new VehicleToMapMessage(this, _isShowOnMap));
            }
        }

        private bool _showInfoWindow;
        /// <summary>
        /// 显示弹出会话对话框
        /// </summary>
        public bool ShowInfoWindow
        {
            get { return _showInfoWindow; }
            set
            {
                _showInfoWindow = value;
                NotifyOfPropertyChange(() => ShowInfoWindow);
            }
        }
        /// <summary>
        /// 关闭信息窗口
        /// </summary>
        public void CloseInfoWindow()
        {
            // Always hides, whereas OpenInfoWindow toggles.
            ShowInfoWindow = false;
        }

        /// <summary>
        /// 打开信息窗口
        /// </summary>
        public void OpenInfoWindow()
        {
            // Toggles rather than setting true, so calling it while the window is shown hides it.
            ShowInfoWindow = !ShowInfoWindow;
        }

        /// <summary>
        /// 对话框中心坐标点
        /// </summary>
        private Point _infoWindowCenter = new Point(131, -63);
        /// <summary>
        /// Unlike the other properties, the setter here raises no change notification.
        /// </summary>
        public Point InfoWindowCenter
        {
            get { return _infoWindowCenter; }
            set
            {
                _infoWindowCenter = value;
            }
        }

        /// <summary>
        /// Created with the vehicle and exposed without a setter, so bindings keep one collection
        /// and see additions through its change events.
        /// </summary>
        private ObservableCollection<MonitorMessage>  _monitorMessageList = new ObservableCollection<MonitorMessage>();
        public ObservableCollection<MonitorMessage> MonitorMessageList
        {
            get { return _monitorMessageList; }
        }

        #endregion
    }
}
