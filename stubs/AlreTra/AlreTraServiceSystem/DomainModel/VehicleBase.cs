// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): a vehicle's base data.
// Raises PropertyChanged so an edit view shows what RollbackObject puts back.
using Caliburn.Micro;

namespace AlreTraServiceSystem.DomainModel
{
    public class VehicleBase : PropertyChangedBase
    {
        private int _vehicleId;
        private string _plateNumber;
        private string _vin;
        private string _engineNumber;
        private string _color;
        private int _vehicleTypeId;
        private string _monitoringTerminalId;

        public int VehicleId
        {
            get { return _vehicleId; }
            set { _vehicleId = value; NotifyOfPropertyChange(() => VehicleId); }
        }

        /// <summary>车牌号</summary>
        public string PlateNumber
        {
            get { return _plateNumber; }
            set { _plateNumber = value; NotifyOfPropertyChange(() => PlateNumber); }
        }

        /// <summary>车架号</summary>
        public string VIN
        {
            get { return _vin; }
            set { _vin = value; NotifyOfPropertyChange(() => VIN); }
        }

        /// <summary>发动机号</summary>
        public string EngineNumber
        {
            get { return _engineNumber; }
            set { _engineNumber = value; NotifyOfPropertyChange(() => EngineNumber); }
        }

        /// <summary>车身颜色</summary>
        public string Color
        {
            get { return _color; }
            set { _color = value; NotifyOfPropertyChange(() => Color); }
        }

        /// <summary>车型（VehicleTypeManager 中的 VehicleTypeId）</summary>
        public int VehicleTypeId
        {
            get { return _vehicleTypeId; }
            set { _vehicleTypeId = value; NotifyOfPropertyChange(() => VehicleTypeId); }
        }

        /// <summary>监控终端号</summary>
        public string MonitoringTerminalId
        {
            get { return _monitoringTerminalId; }
            set { _monitoringTerminalId = value; NotifyOfPropertyChange(() => MonitoringTerminalId); }
        }
    }
}
