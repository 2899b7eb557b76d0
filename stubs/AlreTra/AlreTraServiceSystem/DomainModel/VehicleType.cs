// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): a vehicle type
// (brand / serial / model).
namespace AlreTraServiceSystem.DomainModel
{
    public class VehicleType
    {
        public int VehicleTypeId { get; set; }

        /// <summary>品牌</summary>
        public string Brand { get; set; }

        /// <summary>车系</summary>
        public string Serial { get; set; }

        /// <summary>型号</summary>
        public string Model { get; set; }
    }
}
