// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): the vehicle types
// (brand / serial / model), loaded once from the vehicle server.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraServiceSystem.DomainModel
{
    public class VehicleTypeManager
    {
        public static readonly VehicleTypeManager Instance = new VehicleTypeManager();

        private List<VehicleType> _vehicleTypes = new List<VehicleType>();

        private VehicleTypeManager() { }

        /// <summary>Loads the types; a failure is logged and leaves the types held before.</summary>
        public async Task<Result> InitAsync()
        {
            var result = await ServerAccess.Request<List<VehicleType>>("GetVehicleTypes", null);
            if (!result.IsSuccessed)
            {
                Logger.Error("获取车辆类型失败:" + result.ErrorMessage);
                return new Result(false, result.ErrorMessage);
            }
            _vehicleTypes = result.Value ?? new List<VehicleType>();
            return new Result(true);
        }

        /// <summary>The type with that id; null when there is none.</summary>
        public VehicleType GetVehicleType(int vehicleTypeId)
        {
            return _vehicleTypes.FirstOrDefault(t => t.VehicleTypeId == vehicleTypeId);
        }

        /// <summary>The type with that brand, serial and model; null when there is none.</summary>
        public VehicleType GetVehicleType(string brand, string serial, string model)
        {
            return _vehicleTypes.FirstOrDefault(t => t.Brand == brand && t.Serial == serial && t.Model == model);
        }

        public IEnumerable<string> GetBrandList()
        {
            return _vehicleTypes.Select(t => t.Brand).Distinct().ToList();
        }

        public IEnumerable<string> GetSerialList(string brand)
        {
            return _vehicleTypes.Where(t => t.Brand == brand).Select(t => t.Serial).Distinct().ToList();
        }

        public IEnumerable<string> GetModelList(string brand, string serial)
        {
            return _vehicleTypes.Where(t => t.Brand == brand && t.Serial == serial).Select(t => t.Model).Distinct().ToList();
        }
    }
}
