// Stand-in for the maker's AlreTraServiceSystem.DomainModel.Messages (not to be had): vehicles were
// added to or deleted from the fleet.
using System.Collections.Generic;

namespace AlreTraServiceSystem.DomainModel.Messages
{
    public class VehiclesChangedMessage
    {
        public VehiclesChangedMessage(IEnumerable<int> vehicleIdList, ChangeType changeType)
        {
            VehicleIdList = vehicleIdList;
            ChangeType = changeType;
        }

        public IEnumerable<int> VehicleIdList { get; private set; }

        public ChangeType ChangeType { get; private set; }
    }

    public enum ChangeType
    {
        Add,
        Delete,
    }
}
