/*
 * Message carrying a sequence of vehicles and a DesGroupId. The constructor stores both as given,
 * and the private setters keep them fixed afterwards.
 */
using System.Collections.Generic;
using EvdaVo.Models;

namespace EvdaVo
{
    public class MoveToGroupMessage
    {
        public MoveToGroupMessage(IEnumerable<Vehicle> vehicleList, int desGroupId)
        {
            VehicleList = vehicleList;
            DesGroupId = desGroupId;
        }

        public IEnumerable<Vehicle> VehicleList { get; private set; }

        public int DesGroupId { get; private set; }
    }
}
