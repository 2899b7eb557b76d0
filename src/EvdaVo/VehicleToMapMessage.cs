/*
 * Message published by Vehicle.IsShowOnMap with the vehicle and its new flag as IsAdd; both values
 * stay fixed after construction.
 */
using EvdaVo.Models;

namespace EvdaVo
{
    public class VehicleToMapMessage
    {
        public VehicleToMapMessage(Vehicle vehicle, bool isAdd)
        {
            Vehicle = vehicle;
            IsAdd = isAdd;
        }

        public Vehicle Vehicle { get; private set; }

        public bool IsAdd { get; private set; }
    }
}
