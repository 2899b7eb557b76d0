/*
 * Holds one monitoring setting per AlarmType value, read from and written to a JSON file under the
 * program's base directory. LoadSettings rebuilds the list with exactly one entry per enum value,
 * in enum order, using saved entries where present and defaults otherwise. AlarmManager consults
 * GetSettingByAlarmType for each incoming alarm, and SaveSettings writes the current list back to
 * the same file.
 */
using System.Collections.Generic;
using System.Linq;
using AlreTraUtils;
using System.IO;
using System.Windows;
using AlreTraServiceSystem.DomainModel;
using System;
using System.Linq.Expressions;
using Caliburn.Micro;

namespace EvdaVo.Models
{
    /// <summary>
    /// 警报设置管理类
    /// </summary>
    public class AlarmSettingManager
    {
        public static readonly AlarmSettingManager Instance = new AlarmSettingManager();

        /// <summary>
        /// Built from the application base directory, so the file is found regardless of the
        /// working directory.
        /// </summary>
        private string _path = AppDomain.CurrentDomain.BaseDirectory + @"Settings\alarmSettings.json";

        private AlarmSettingManager()
        { }

        /// <summary>
        /// In the code here this list is only cleared and refilled, never replaced, so holders of
        /// AlarmSettingItemList see the current entries.
        /// </summary>
        private List<AlarmSettingItem> _alarmSettingItemList = new List<AlarmSettingItem>();
        public IEnumerable<AlarmSettingItem> AlarmSettingItemList { get { return _alarmSettingItemList; } }

        /// <summary>
        /// 加载警报设置
        /// </summary>
        public void LoadSettings()
        {
            //加载警报设置
            List<AlarmSettingItem> alarmSettingItemList = new List<AlarmSettingItem>();
            // A missing file is not an error; the list stays empty and every type falls back to
            // the default below.
            if (File.Exists(_path))
            {
                string json = File.ReadAllText(_path);
                alarmSettingItemList = JsonHelper.Deserialize<AlarmSettingItem[]>(json).ToList();
            }

            //检验设置内容正确性
            _alarmSettingItemList.Clear();
            // Example: with three enum values and a file holding only the second, the result is
            // default, saved, default, in enum order. Duplicate saved entries for one type yield
            // only the first, and saved types absent from the enum are dropped.
            foreach (AlarmType alarmType in Enum.GetValues(typeof(AlarmType)).Cast<AlarmType>())
            {
                var item = alarmSettingItemList.FirstOrDefault(s => s.AlarmType == alarmType);
                if (item != null)
                {
                    _alarmSettingItemList.Add(item);
                }
                else
                {
                    // Defaults come from the constructor's optional arguments: monitored, with
                    // audio off.
                    _alarmSettingItemList.Add(new AlarmSettingItem(alarmType));//默认设置
                }
            }
        }

        /// <summary>
        /// 根据警报类型获取警报设置
        /// </summary>
        /// <param name="alarmType"></param>
        /// <returns></returns>
        public AlarmSettingItem GetSettingByAlarmType(AlarmType alarmType)
        {
            // Returns null until LoadSettings has run, since the list starts empty; after that,
            // every enum value has an entry.
            return _alarmSettingItemList.FirstOrDefault(s => s.AlarmType == alarmType);
        }

        /// <summary>
        /// 保存警报设置
        /// </summary>
        public void SaveSettings()
        {
            string directory = Path.GetDirectoryName(_path);
            // Creates the folder on first save so WriteAllText does not fail on a missing
            // directory.
            if (!Directory.Exists(directory))//目录不存在就创建
            {
                Directory.CreateDirectory(directory);
            }

            // Serializes the list as it stands, including changes made through the items' setters.
            string json = JsonHelper.Serialize(_alarmSettingItemList);
            File.WriteAllText(_path, json);
        }
    }

    /// <summary>
    /// Bindable setting for one alarm type; every setter raises change notification.
    /// </summary>
    public class AlarmSettingItem : PropertyChangedBase
    {
        private bool _isMonitored;
        private bool _playAudio;
        private AlarmType _alarmType;

        /// <summary>
        /// Leaves IsMonitored and PlayAudio false and AlarmType at default(AlarmType).
        /// </summary>
        public AlarmSettingItem()
        { }

        public AlarmSettingItem(AlarmType alarmType, bool isMonitored = true, bool playAudio = false)
        {
            AlarmType = alarmType;
            IsMonitored = isMonitored;
            PlayAudio = playAudio;
        }

        public bool IsMonitored
        {
            get { return _isMonitored; }
            set
            {
                _isMonitored = value;
                NotifyOfPropertyChange(() => IsMonitored);
            }
        }

        public bool PlayAudio
        {
            get { return _playAudio; }
            set
            {
                _playAudio = value;
                NotifyOfPropertyChange(() => PlayAudio);
            }
        }

        public AlarmType AlarmType
        {
            get { return _alarmType; }
            set
            {
                _alarmType = value;
                NotifyOfPropertyChange(() => AlarmType);
            }
        }

    }
}
