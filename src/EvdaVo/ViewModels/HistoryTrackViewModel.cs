using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Caliburn.Micro;
using AlreTraUtils;
using EvdaVo.Models;
using System.Windows.Threading;
using AlreTraServiceSystem.DomainModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Spreadsheet.Model;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Windows.Controls.Map;
using System.Collections.ObjectModel;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders;
using AlreTraCommon;

namespace EvdaVo.ViewModels
{
    /// <summary>
    /// 历史轨迹Model
    /// </summary>
    public class HistoryTrackViewModel : PropertyChangedBase
    {
        #region 数据

        /// <summary>
        /// 选中的车辆
        /// </summary>
        private Vehicle _selectedVehicle;

        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime _beginTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime _endTime;

        /// <summary>
        /// 消息
        /// </summary>
        private string _message;

        /// <summary>
        /// 查询出来的历史轨迹数据,包含定位和停车
        /// </summary>
        private List<TrackStand> _historyTrackList = new List<TrackStand>();

        /// <summary>
        /// 查询出来的历史轨迹数据-停车部分
        /// </summary>
        private ObservableCollection<TrackStand> _parkingStandList = new ObservableCollection<TrackStand>();

        /// <summary>
        /// 查询出来的历史轨迹数据-非停车部分
        /// </summary>
        private ObservableCollection<TrackStand> _normalStandList = new ObservableCollection<TrackStand>();

        /// <summary>
        /// 历史轨迹绑定的GridView控件,用于播放时定位选中的控制
        /// </summary>
        private RadGridView _grid;

        /// <summary>
        /// 轨迹播放速度
        /// </summary>
        private int _playSpeed = 8;

        /// <summary>
        /// 地图上已播放的站
        /// </summary>
        private ObservableCollection<TrackStand> _onMapStandList = new ObservableCollection<TrackStand>();

        /// <summary>
        /// 地图上已播放的站间连线
        /// </summary>
        private ObservableCollection<TrackLine> _onMapLineList = new ObservableCollection<TrackLine>();

        /// <summary>
        /// 地图绑定的控件
        /// </summary>
        private Controls.Map _map;

        /// <summary>
        /// 轨迹面板选中的站
        /// </summary>
        private TrackStand _selectedStand;

        /// <summary>
        /// 轨迹播放站序号索引
        /// </summary>
        private int _playIndex = 0;

        /// <summary>
        /// 正在播放中
        /// </summary>
        private bool _isPlaying = false;

        /// <summary>
        /// 轨迹播放次数,每次播放加一,被后一次播放取代的播放即停止
        /// </summary>
        private int _playCount = 0;

        #endregion

        #region 构造

        /// <summary>
        /// ViewModel构造
        /// </summary>
        public HistoryTrackViewModel()
        {
            // The default query window is the last three days up to now.
            BeginTime = DateTime.Now.AddDays(-3);
            EndTime = DateTime.Now;
        }

        /// <summary>
        /// ViewModel构造
        /// </summary>
        /// <param name="selectedVehicle">选中的车辆</param>
        /// <param name="beginTime">查询开始时间</param>
        /// <param name="endTime">查询结束时间</param>
        public HistoryTrackViewModel(Vehicle selectedVehicle, DateTime? beginTime = null, DateTime? endTime = null)
        {
            SelectedVehicle = selectedVehicle;
            BeginTime = beginTime ?? DateTime.Now.AddDays(-3);
            EndTime = endTime ?? DateTime.Now;
            
        }

        #endregion

        #region 绑定

        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title
        {
            // When no vehicle is chosen, the title shows only the fixed prefix. Otherwise it
            // appends the plate number and the owner's name.
            get { return "历史轨迹 " + (SelectedVehicle == null ? "" : SelectedVehicle.VehicleBase.PlateNumber + " (" + SelectedVehicle.VehicleOwner.Name + ")"); }
        }

        /// <summary>
        /// 选中的车辆
        /// </summary>
        public Vehicle SelectedVehicle
        {
            get { return _selectedVehicle; }
            set
            { 
                _selectedVehicle = value;
                NotifyOfPropertyChange(() => SelectedVehicle); 
                NotifyOfPropertyChange(() => CanQuery);
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get { return _beginTime; }
            set { _beginTime = value; NotifyOfPropertyChange(() => BeginTime); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; NotifyOfPropertyChange(() => EndTime); }
        }

        /// <summary>
        /// 车辆列表
        /// </summary>
        public IEnumerable<Vehicle> VehicleList
        {
            get{ return VehicleManager.Instance.GetVehicleList(); }
        }

        /// <summary>
        /// 查询消息
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; NotifyOfPropertyChange(() => Message); }
        }

        /// <summary>
        /// 查询事件
        /// </summary>
        public async void Query(RadGridView grid, Controls.Map map)
        {
            _grid = grid;
            _map = map;
            // Every list, including the drawn stands and lines, is cleared before the new query,
            // and a replay in progress stops: the next Play starts the new track from its first stand.
            _historyTrackList.Clear();
            _normalStandList.Clear();
            _parkingStandList.Clear();
            _onMapStandList.Clear();
            _onMapLineList.Clear();
            _playIndex = 0;
            IsPlaying = false;
            Message = "正在查询历史轨迹……";
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // SelectedVehicle must be non-null here. CanQuery enforces that only through the bound
            // button. The elapsed time measures only this remote call.
            Result<Tuple<IEnumerable<LocationReport>, IEnumerable<ParkingReport>>> result = await VehicleManager.Instance.GetHistoryTrack(SelectedVehicle.VehicleBase.VehicleId, BeginTime, EndTime);
            sw.Stop();
            // Title is refreshed after every query, even a failed one, because it depends on the
            // vehicle that was selected.
            NotifyOfPropertyChange(() => Title);
            if (!result.IsSuccessed)
            {
                Logger.Error(result.ErrorMessage,true);
                Message = "查询失败: " + result.ErrorMessage;
                return;
            }
            Message = "查询成功,耗时 " + sw.ElapsedMilliseconds + " 毫秒";
            foreach (var location in result.Value.Item1)
            {
                _historyTrackList.Add(new TrackStand(location));
            }
            foreach (var parking in result.Value.Item2)
            {
                _historyTrackList.Add(new TrackStand(parking));
            }
            // Locations and parkings arrive as two separate sequences. Sorting by ReportTime
            // interleaves them, so playback and the line segments follow real time order. This
            // must run before the mileage and end-stand steps below, which rely on First and Last.
            _historyTrackList = _historyTrackList.OrderBy(s => s.Report.ReportTime).ToList();
            _historyTrackList.ForEach(s =>
                s.RelativeMileage = Math.Round(s.Report.Mileage - _historyTrackList.First().Report.Mileage, 2));
            // FirstOrDefault and LastOrDefault guard the case where the query returns no reports.
            // The first stand is the start (false), the last the end (true). With a single report,
            // First and Last are the same stand, so the second assignment leaves IsEndStand true.
            if (_historyTrackList.FirstOrDefault() != null)
            { _historyTrackList.First().IsEndStand = false; }
            if (_historyTrackList.LastOrDefault() != null)
            { _historyTrackList.Last().IsEndStand = true; }
            // The split keeps the sorted order in both lists. A stand goes to the parking list
            // only when it was built from a ParkingReport.
            _historyTrackList.ForEach(s => { 
            if(s.ParkingReport == null){_normalStandList.Add(s);}else{_parkingStandList.Add(s);}});
            // CanPlay and CanPause depend on the list count, so they are re-raised once the list
            // is filled.
            NotifyOfPropertyChange(() => CanPlay);
            NotifyOfPropertyChange(() => CanPause);

        }

        /// <summary>
        /// 是否可查询
        /// </summary>
        public bool CanQuery
        {
            get { return SelectedVehicle != null; }
        }
       
        /// <summary>
        /// 停车站列表
        /// </summary>
        public IEnumerable<TrackStand> ParkingStandList
        {
            get { return _parkingStandList; }
        }

        /// <summary>
        /// 行驶站列表
        /// </summary>
        public IEnumerable<TrackStand> NormalStandList
        {
            get { return _normalStandList; }
        }

        /// <summary>
        /// 选中的站
        /// </summary>
        public TrackStand SelectedStand
        {
            get
            {
                return _selectedStand;
            }
            set
            {
                // Only one stand carries IsSelected at a time. The previous stand is cleared
                // before the new one is stored.
                if (_selectedStand != null)
                {
                    _selectedStand.IsSelected = false;
                }
                _selectedStand = value;
                NotifyOfPropertyChange(() => SelectedStand);
                if (SelectedStand != null)
                {
                    // The map is only recentered when the stand leaves the visible rectangle, so
                    // the view does not jump on every playback step. This needs _map, which is
                    // only set by Query.
                    if (isOutMap(SelectedStand.Report.VehicleLocation.Location))
                    {
                        _map.Center = SelectedStand.Report.VehicleLocation.Location;
                    }
                    _selectedStand.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// 轨迹播放速度
        /// </summary>
        public int PlaySpeed
        {
            get
            {
                return _playSpeed;
            }
            set
            {
                _playSpeed = value;
                NotifyOfPropertyChange(() => PlaySpeed);
            }
        }

        /// <summary>
        /// 设置正在播放标识
        /// </summary>
        private bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                _isPlaying = value;
                NotifyOfPropertyChange(() => CanPlay);
                NotifyOfPropertyChange(() => CanPause);
            }
        }

        /// <summary>
        /// 地图上已播放的站列表
        /// </summary>
        public IEnumerable<TrackStand> OnMapStandList
        {
            get
            {
                return _onMapStandList;
            }
        }

        /// <summary>
        /// 地图上已播放的站间连线列表
        /// </summary>
        public IEnumerable<TrackLine> OnMapLineList
        {
            get
            {
                return _onMapLineList;
            }
        }

        /// <summary>
        /// 播放
        /// </summary>
        public async void Play()
        {
            IsPlaying = true;
            int play = ++_playCount;
            // After a full replay the index sits past the end. Pressing Play again restarts from
            // the first stand and clears what was drawn. A paused replay keeps its index and drawn
            // items and resumes where it stopped.
            if (_playIndex > _historyTrackList.Count() - 1)
            { 
                _playIndex = 0;
                _onMapStandList.Clear();
                _onMapLineList.Clear();
            }
            // Pause and Query clear IsPlaying, and a later Play takes a new count. A replay that wakes
            // from its delay to find either ends there without adding a stand, so one replay runs at
            // a time.
            while (IsPlaying && _playIndex <= _historyTrackList.Count() - 1)
            {
                // Delay shrinks by 60 ms per speed step: speed 1 gives 570 ms, the default 8 gives
                // 150 ms, and speed 9 gives 90 ms. A speed of 10 or more makes the delay zero or
                // negative, so the usable range depends on what the view allows.
                await Util.Delay(570 - 60 * (_playSpeed-1));
                if (!IsPlaying || play != _playCount)
                {
                    return;
                }
                var next = _historyTrackList[_playIndex];
                _onMapStandList.Add(next);
                if (_playIndex > 0)
                {
                    // A line is only drawn from the second stand on, linking it to the stand
                    // before it in time order.
                    _onMapLineList.Add(new TrackLine(_historyTrackList[_playIndex - 1].Report, next.Report));
                }
                _playIndex++;
                // The index is already incremented here, so the grid scrolls to the row after the
                // stand just played. This keeps the upcoming row visible.
                _grid.BringIndexIntoView(_playIndex);
                // Setting SelectedStand also recenters the map when the stand falls outside the
                // visible area.
                SelectedStand = next;
            }
            IsPlaying = false;

        }
        /// <summary>
        /// 判断当前站坐标是否移出当前地图范围,未移出不定位地图中心,移出则定位地图中心到当前站
        /// </summary>
        /// <param name="location">当前站坐标</param>
        private bool isOutMap(Telerik.Windows.Controls.Map.Location location)
        {
            // The bounds are strict comparisons, so a point lying exactly on the rectangle edge
            // counts as outside and triggers a recenter.
            if (location.Latitude < _map.LocationRect.North
                && location.Latitude > _map.LocationRect.South
                && location.Longitude < _map.LocationRect.East
                && location.Longitude > _map.LocationRect.West)
                return false;
            return true;
        }

        /// <summary>
        /// 判断是否可以播放
        /// </summary>
        public bool CanPlay
        {
            get
            {
                return !_isPlaying && _historyTrackList.Count() > 0;
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {            
            // The change is invoked at Send priority on the current dispatcher, which runs it at
            // the highest priority. Setting IsPlaying re-raises CanPlay and CanPause for the
            // buttons.
            Dispatcher.CurrentDispatcher.Invoke(new Action(()=>{IsPlaying = false;}),DispatcherPriority.Send);
        }

        /// <summary>
        /// 判断是否可以暂停
        /// </summary>
        public bool CanPause
        {
            get
            {
                return _isPlaying && _historyTrackList.Count() > 0;
            }
        }

        #endregion

    }
}
