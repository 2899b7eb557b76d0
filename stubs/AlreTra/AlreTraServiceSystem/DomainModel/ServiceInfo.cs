// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): a vehicle's service
// (subscription) data. Raises PropertyChanged so an edit view shows what RollbackObject puts back.
using System;
using Caliburn.Micro;

namespace AlreTraServiceSystem.DomainModel
{
    public class ServiceInfo : PropertyChangedBase
    {
        private int _vehicleId;
        private DateTime _serviceStartTime;
        private DateTime _serviceEndTime;
        private string _simCardNumber;
        private string _remark;

        public int VehicleId
        {
            get { return _vehicleId; }
            set { _vehicleId = value; NotifyOfPropertyChange(() => VehicleId); }
        }

        /// <summary>服务开始时间</summary>
        public DateTime ServiceStartTime
        {
            get { return _serviceStartTime; }
            set { _serviceStartTime = value; NotifyOfPropertyChange(() => ServiceStartTime); }
        }

        /// <summary>服务到期时间</summary>
        public DateTime ServiceEndTime
        {
            get { return _serviceEndTime; }
            set { _serviceEndTime = value; NotifyOfPropertyChange(() => ServiceEndTime); }
        }

        /// <summary>终端 SIM 卡号</summary>
        public string SimCardNumber
        {
            get { return _simCardNumber; }
            set { _simCardNumber = value; NotifyOfPropertyChange(() => SimCardNumber); }
        }

        /// <summary>备注</summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; NotifyOfPropertyChange(() => Remark); }
        }
    }
}
