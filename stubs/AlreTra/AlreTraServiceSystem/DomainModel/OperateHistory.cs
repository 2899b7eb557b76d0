// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): a record of an
// operator's change to a vehicle's data.
using System;

namespace AlreTraServiceSystem.DomainModel
{
    public class OperateHistory
    {
        public int VehicleId { get; set; }

        public string Title { get; set; }

        /// <summary>What changed (RollbackObject.GetChanges).</summary>
        public string Content { get; set; }

        public DateTime OperateTime { get; set; }

        /// <summary>The operator's full name.</summary>
        public string Operator { get; set; }

        public OperateType OperateType { get; set; }
    }

    public enum OperateType
    {
        /// <summary>车辆（基本、服务）信息修改</summary>
        VehicleBaseInfo,
        /// <summary>其它信息修改（如车主信息）</summary>
        Update,
    }
}
