/*
 * Keeps the in-memory list of current alarms and reacts to each Alarm published on the event
 * aggregator. Init must run first: it loads alarm settings, loads the alert sound, clears the
 * list, and subscribes. Handle filters each alarm by its setting, may play the sound, and marks
 * the matching Vehicle as alarmed. It then merges the alarm into the AlarmItem for the same
 * vehicle and type, or adds a new one. History queries pass straight through to AlarmStore.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using AlreTraUtils;
using System.Media;
using System.Collections.ObjectModel;

namespace EvdaVo.Models
{
    public class AlarmManager : IHandle<Alarm>
    {
        /// <summary>
        /// The only instance, created eagerly. The constructor does nothing, so settings, sound and
        /// subscription all wait for Init.
        /// </summary>
        public static readonly AlarmManager Instance = new AlarmManager();

        //告警声音
        private SoundPlayer _alarmSoundPlayer;

        private AlarmManager()
        { }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            //加载告警设置
            AlarmSettingManager.Instance.LoadSettings();
            try
            {
                // The file is found beside the program, wherever it was started from, and loaded
                // here: a failed load leaves the player null, and alarms then arrive silently instead
                // of failing.
                _alarmSoundPlayer = new SoundPlayer(AppDomain.CurrentDomain.BaseDirectory + @"Misc/alarm.wav");
                _alarmSoundPlayer.Load();
            }
            catch
            {
                _alarmSoundPlayer = null;
                Logger.Error("加载报警提示音文件失败!");
            }

            // Resets the vehicle alarm flags of any items left from an earlier Init before the
            // list is emptied.
            ClearAllAlarm();

            // Unsubscribe before Subscribe leaves a single registration however many times Init
            // runs.
            IoC.Get<IEventAggregator>().Unsubscribe(this);
            IoC.Get<IEventAggregator>().Subscribe(this);
        }

        //告警列表
        private readonly ObservableCollection<AlarmItem> _alarmItemList = new ObservableCollection<AlarmItem>();
        /// <summary>
        /// Exposed as IEnumerable so callers get no Add or Remove. The underlying
        /// ObservableCollection still raises change events for bound lists.
        /// </summary>
        public IEnumerable<AlarmItem> AlarmItemList { get { return _alarmItemList; } }

        public void Handle(Alarm alarm)
        {
            var setting = AlarmSettingManager.Instance.GetSettingByAlarmType(alarm.AlarmType);
            // An alarm type with no setting, or one not monitored, is dropped entirely: no sound,
            // no vehicle flag, no list entry.
            if (setting == null || !setting.IsMonitored)
                return;

            // The sound plays before the vehicle lookup, so a monitored alarm still sounds even
            // when the vehicle lookup below returns null.
            if (setting.PlayAudio)//声音提示
            {
                if (_alarmSoundPlayer != null)
                    _alarmSoundPlayer.Play();
            }

            // When the lookup returns null the alarm stops here and is not listed.
            var vehicle = VehicleManager.Instance.GetVehicleById(alarm.LocationReport.VehicleId);
            if (vehicle == null)
                return;

            vehicle.HasAlarm = true;
            vehicle.AlarmInfo = alarm.AlarmType.GetDisplayName();
            vehicle.LastReport = alarm.LocationReport;


            // The match key is vehicle id plus alarm type. Two alarms of type A from vehicle 5
            // share one row, while a type B alarm from vehicle 5 gets its own row.
            var existItem = AlarmItemList.FirstOrDefault(i => i.Vehicle.VehicleBase.VehicleId == alarm.LocationReport.VehicleId && i.AlarmType == alarm.AlarmType);
            if (existItem != null)
            {
                existItem.Update(alarm);
            }
            else
            {
                _alarmItemList.Add(new AlarmItem(alarm));
            }
        }

        /// <summary>
        /// 清除所有告警信息
        /// </summary>
        public void ClearAllAlarm()
        {
            // Items hold the Vehicle objects, so their flags are reset while the references are
            // still available. "无" matches Vehicle's initial AlarmInfo.
            foreach (var item in AlarmItemList)
            {
                item.Vehicle.HasAlarm = false;
                item.Vehicle.AlarmInfo = "无";
            }

            _alarmItemList.Clear();
        }

        /// <summary>
        /// 获取历史告警
        /// </summary>
        /// <param name="vehicleId">车辆ID,-1为所有车辆</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">截至时间</param>
        /// <param name="typeList">警报类型列表,为null代表获取所有类型的警报</param>
        /// <returns></returns>
        public async Task<Result<IEnumerable<Alarm>>> GetHistoryAlarm(int vehicleId, DateTime beginTime, DateTime endTime, List<AlarmType> typeList)
        {
            // Passes the query to AlarmStore unchanged and returns its Result as is.
            return await AlarmStore.Instance.GetHistoryAlarm(vehicleId, beginTime, endTime, typeList);
        }
    }

}
