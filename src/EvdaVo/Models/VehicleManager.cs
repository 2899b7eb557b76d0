/*
 * Keeps one shared in-memory set of vehicles, built from several stores and kept current by
 * event-aggregator messages. InitDataAsync clears the set and loads base records, which alone
 * decide which vehicles exist; owners, services, last location and online status load 800 ms later
 * and attach only to vehicles already present. The dictionary and the observable list hold the
 * same Vehicle objects and are changed together. Update messages replace one part of a known
 * vehicle and are dropped for unknown ids, while change messages add or remove vehicles.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

using Caliburn.Micro;

using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using AlreTraServiceSystem.DomainModel.Messages;

namespace EvdaVo.Models
{
    public class VehicleManager : IHandle<AlreTraServiceSystem.DomainModel.LocationReport>,
        IHandle<UpdateMessage<ServiceInfo>>,
        IHandle<UpdateMessage<VehicleBase>>,
        IHandle<UpdateMessage<VehicleOwner>>,
        IHandle<OnlineStatus>,
        IHandle<VehiclesChangedMessage>
	{
        /// <summary>
        /// The static initializer below runs this, so IoC must resolve an IEventAggregator by the
        /// first time Instance is touched; from then on the singleton receives every message it
        /// handles.
        /// </summary>
        private VehicleManager()
		{
			IoC.Get<IEventAggregator>().Subscribe(this);
		}

        public static readonly VehicleManager Instance = new VehicleManager();

        /// <summary>
        /// Lookup by vehicle id; every Vehicle here is also in _vehicleList, and the pair must stay
        /// in step on add and remove.
        /// </summary>
        private Dictionary<int, Vehicle> _vehicleDic = new Dictionary<int, Vehicle>();
        /// <summary>
        /// Handed out by GetVehicleList, so callers see later adds and removes on this same
        /// collection.
        /// </summary>
        private ObservableCollection<Vehicle> _vehicleList = new ObservableCollection<Vehicle>();

        /// <summary>
        /// Clearing first lets a second call rebuild from scratch; the stores are then called with
        /// a null id list.
        /// </summary>
        public async Task<Result> InitDataAsync()
        {
            _vehicleDic.Clear();
            _vehicleList.Clear();
            return await initVehiclesAsync();            
        }   

        /// <summary>
        /// The returned Result covers only the base load; the delayed loads run after this returns,
        /// and their failures are only logged.
        /// </summary>
        private async Task<Result> initVehiclesAsync(IEnumerable<int> vehicleIdList = null)
        {
			Result initVehicleBaseResult = await initVehicleBase(vehicleIdList);
			if (!initVehicleBaseResult.IsSuccessed)
				return initVehicleBaseResult;

            initOtherDelay(vehicleIdList);

            return initVehicleBaseResult;
        }

        /// <summary>
        /// Being async void, this cannot be awaited. The three loads are started one after another
        /// without waiting for each other, so they run side by side after their first await.
        /// </summary>
        private async void initOtherDelay(IEnumerable<int> vehicleIdList = null)
        {
            await AlreTraUtils.Util.Delay(800);
            initLastLocationReportAndOnlineStatus(vehicleIdList);
            initVehicleOwner(vehicleIdList);
            initService(vehicleIdList);
        }

        /// <summary>
        /// On failure nothing is added and the store's message is wrapped in a new Result.
        /// </summary>
        private async Task<Result> initVehicleBase(IEnumerable<int> vehicleIdList = null)
        {
            Result<IEnumerable<VehicleBase>> result = await VehicleBaseStore.Instance.GetVehicleBases(vehicleIdList);

            if (!result.IsSuccessed)
                return new Result(result.IsSuccessed, "获取与车辆基本信息失败，错误消息:" + result.ErrorMessage);

            foreach (VehicleBase vb in result.Value)
            {
				// An id already present keeps its existing Vehicle and base record, so an Add
				// message listing a known id changes nothing; repeated ids in one result add only
				// the first.
				if (!_vehicleDic.ContainsKey(vb.VehicleId)) {
					Vehicle vehicle = new Vehicle() { VehicleBase = vb };
					_vehicleDic.Add(vb.VehicleId, vehicle);
					_vehicleList.Add(vehicle);
				}
            }

            return new Result(true);
        }

        /// <summary>
        /// Owners whose vehicle id is not in the dictionary are skipped.
        /// </summary>
        private async void initVehicleOwner(IEnumerable<int> vehicleIdList = null)
        {
            Result<IEnumerable<VehicleOwner>> result = await VehicleOwnerStore.Instance.GetVehicleOwners(vehicleIdList);
            if (!result.IsSuccessed)
            {
                AlreTraCommon.Logger.Error("获取车主信息失败，错误消息:" + result.ErrorMessage);
                return;
            }

            foreach (VehicleOwner owner in result.Value)
            {
                Vehicle v = GetVehicleById(owner.VehicleId);
                if (v != null)
                    v.VehicleOwner = owner;
            }                                    
        }

        /// <summary>
        /// Same pattern as the owner load: failure is logged, unknown ids are skipped.
        /// </summary>
        private async void initService(IEnumerable<int> vehicleIdList = null)
        {
            Result<IEnumerable<ServiceInfo>> result = await ServiceInfoStore.Instance.GetServices(vehicleIdList);
            if (!result.IsSuccessed)
            {
                AlreTraCommon.Logger.Error("获取服务信息失败，错误消息:" + result.ErrorMessage);
                return;
            }

            foreach (ServiceInfo si in result.Value)
            {
                Vehicle v = GetVehicleById(si.VehicleId);
                if (v != null)
                    v.ServiceInfo = si;
            }
        }

        /// <summary>
        /// Item1 carries the last location reports and Item2 the online statuses; each is matched
        /// to a vehicle by id.
        /// </summary>
        private async void initLastLocationReportAndOnlineStatus(IEnumerable<int> vehicleIdList)
        {
            Result<Tuple<IEnumerable<LocationReport>, IEnumerable<OnlineStatus>>> result = await LocationReportStore.Instance.GetVehicleLastLocation(vehicleIdList);
            if (!result.IsSuccessed)
            {
                AlreTraCommon.Logger.Error("获取最新位置信息和在线信息失败，错误消息:" + result.ErrorMessage);
                return;
            }

            foreach (LocationReport lr in result.Value.Item1)
            {
                //设置车辆定位信息
                Vehicle v = GetVehicleById(lr.VehicleId);
                if (v != null)
                    v.LastReport = lr;
            }

            foreach (OnlineStatus os in result.Value.Item2)
            {
                Vehicle v = GetVehicleById(os.VehicleId);
                if (v != null)
                    v.IsOnline = os.IsOnline;
            }
        }   
        
        public IEnumerable<Vehicle> GetVehicleList()
        {
            return _vehicleList;
        }

        /// <summary>
        /// Returns null for an unknown id, which every caller checks before use.
        /// </summary>
        public Vehicle GetVehicleById(int vehicleId)
        {
            if (!_vehicleDic.ContainsKey(vehicleId))
            {
                return null;
            }

            return _vehicleDic[vehicleId];
        }

        #region IHandle Members

        public void Handle(UpdateMessage<ServiceInfo> message)
        {
            Vehicle v = GetVehicleById(message.Value.VehicleId);
            if (v == null)
                return;
            v.ServiceInfo = message.Value;
        }

        /// <summary>
        /// The incoming report object itself is changed before it is stored. Example: the old
        /// report has a PositionMode and the new one has null, so the old mode is copied across; if
        /// there is no old report, the null stays.
        /// </summary>
        public void Handle(LocationReport report)
        {
            Vehicle v = GetVehicleById(report.VehicleId);
            if (v == null)
                return;

            //之所以从原来的Tracker获取，是因为在线的时候，positionMode是取不出来的，与在线状态同时到达。为了避免问题，这样处理
            if (v.LastReport != null && report.PositionMode == null)
                report.PositionMode = v.LastReport.PositionMode;

            v.LastReport = report;
        }

        public void Handle(UpdateMessage<VehicleBase> message)
        {
            Vehicle v = GetVehicleById(message.Value.VehicleId);
            if (v == null)
                return;
            v.VehicleBase = message.Value;
        }

        public void Handle(UpdateMessage<VehicleOwner> message)
        {
            Vehicle v = GetVehicleById(message.Value.VehicleId);
            if (v == null)
                return;
            v.VehicleOwner = message.Value;
        }

        /// <summary>
        /// Unlike the other handlers this looks up the dictionary directly, but the rule is the
        /// same: unknown ids are ignored.
        /// </summary>
        public void Handle(OnlineStatus onlineStatus)
        {
            if (_vehicleDic.ContainsKey(onlineStatus.VehicleId))
                _vehicleDic[onlineStatus.VehicleId].IsOnline = onlineStatus.IsOnline;
        }

        /// <summary>
        /// Async void, so the event aggregator does not wait for an Add to finish. Add loads only
        /// the listed ids through the same path as startup, and Delete takes each known id out of
        /// both collections. Other change types fall through and do nothing.
        /// </summary>
        public async void Handle(VehiclesChangedMessage changedMessage)
        {
            switch (changedMessage.ChangeType)
            {
                case ChangeType.Add:
                    // A failed base load is logged, as the later loads log theirs.
                    Result result = await initVehiclesAsync(changedMessage.VehicleIdList);
                    if (!result.IsSuccessed)
                        AlreTraCommon.Logger.Error(result.ErrorMessage);
                    break;
                case ChangeType.Delete:
                    foreach (int vehicleId in changedMessage.VehicleIdList)
                    {
                        Vehicle v = GetVehicleById(vehicleId);
                        if (v != null)
                        {
                            _vehicleList.Remove(v);
                            _vehicleDic.Remove(vehicleId);
                        }
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Passes straight through to the store; no vehicle in this manager is read or changed.
        /// </summary>
        public async Task<Result<Tuple<IEnumerable<LocationReport>, IEnumerable<ParkingReport>>>> GetHistoryTrack(int vehicleId, DateTime startTime, DateTime endTime)
        {
            return await LocationReportStore.Instance.GetHistoryTrack(vehicleId, startTime, endTime);
        }
	}
}
