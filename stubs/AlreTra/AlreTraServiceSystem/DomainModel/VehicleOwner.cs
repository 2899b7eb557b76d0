// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): a vehicle's owner.
// Raises PropertyChanged so an edit view shows what RollbackObject puts back.
using Caliburn.Micro;

namespace AlreTraServiceSystem.DomainModel
{
    public class VehicleOwner : PropertyChangedBase
    {
        private int _vehicleId;
        private string _name;
        private string _phoneNumber;
        private string _idCardNumber;
        private string _address;

        public int VehicleId
        {
            get { return _vehicleId; }
            set { _vehicleId = value; NotifyOfPropertyChange(() => VehicleId); }
        }

        /// <summary>车主姓名</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; NotifyOfPropertyChange(() => Name); }
        }

        /// <summary>联系电话</summary>
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { _phoneNumber = value; NotifyOfPropertyChange(() => PhoneNumber); }
        }

        /// <summary>身份证号</summary>
        public string IdCardNumber
        {
            get { return _idCardNumber; }
            set { _idCardNumber = value; NotifyOfPropertyChange(() => IdCardNumber); }
        }

        /// <summary>地址</summary>
        public string Address
        {
            get { return _address; }
            set { _address = value; NotifyOfPropertyChange(() => Address); }
        }
    }
}
