/*
 * Message naming the newly selected vehicle. Constructing it also moves the selection: IsSelected
 * is cleared on the first vehicle that had it and set on the new one.
 */
using System.Linq;
using EvdaVo.Models;

namespace EvdaVo
{
    public class SelectedVehicleMessage
    {
        public SelectedVehicleMessage(Vehicle selectedVehicle)
        {
            var oldselect = VehicleManager.Instance.GetVehicleList().FirstOrDefault(t => t.IsSelected == true);
            if (oldselect != null)
                oldselect.IsSelected = false;

            SelectedVehicle = selectedVehicle;
            // Passing null only clears the old selection.
            if (SelectedVehicle != null)
                SelectedVehicle.IsSelected = true;
        }

        public Vehicle SelectedVehicle { get; private set; }
    }
}
