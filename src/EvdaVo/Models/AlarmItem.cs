/*
 * One row of the live alarm list, merging repeated alarms of the same type from the same vehicle.
 * AlarmManager creates the item on the first such alarm and calls Update for each repeat, which
 * raises Count and keeps the latest location report. Every property raises change notification, so
 * bound views refresh.
 */
using Caliburn.Micro;
using AlreTraServiceSystem.DomainModel;
using AlreTraServiceSystem;

namespace EvdaVo.Models
{
    public class AlarmItem : PropertyChangedBase
    {
        private int _count;

        /// <summary>
        /// Count starts at 1 for the alarm that creates the item. The vehicle is looked up once,
        /// here, from the report's VehicleId and is not looked up again.
        /// </summary>
        public AlarmItem(Alarm alarm)
        {
            _count = 1;
            _alarmType = alarm.AlarmType;
            _locationReport = alarm.LocationReport;

            _vehicle = VehicleManager.Instance.GetVehicleById(alarm.LocationReport.VehicleId);
        }

        /// <summary>
        /// Does not check that the alarm matches this item's vehicle and type; AlarmManager.Handle
        /// does that before calling. Example: three alarms of one type from one vehicle leave Count
        /// at 3 and the third report stored.
        /// </summary>
        public void Update(Alarm alarm)
        {
            Count += 1;
            LocationReport = alarm.LocationReport;
        }

        #region 字段

        private AlarmType _alarmType;

        private LocationReport _locationReport;

        private Vehicle _vehicle;
        /// <summary>
        /// Handled starts false and nothing in this class sets it.
        /// </summary>
        private bool _handled;

        public int Count
        {
            get { return _count; }
            set
            {
                _count = value;
                NotifyOfPropertyChange(() => Count);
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

        public LocationReport LocationReport
        {
            get { return _locationReport; }
            set
            {
                _locationReport = value;
                NotifyOfPropertyChange(() => LocationReport);
            }
        }

        public Vehicle Vehicle
        {
            get { return _vehicle; }
            set
            {
                _vehicle = value;
                NotifyOfPropertyChange(() => Vehicle);
            }
        }

        public bool Handled
        {
            get { return _handled; }
            set
            {
                _handled = value;
                NotifyOfPropertyChange(() => Handled);
            }
        }

        #endregion
    }
}
