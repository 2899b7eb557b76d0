// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): a custom vehicle
// group as the server keeps it.
using System.Collections.Generic;

namespace AlreTraServiceSystem.DomainModel
{
    public class Group
    {
        public Group()
        {
            VehicleIdList = new List<int>();
        }

        public int GroupId { get; set; }

        public string GroupName { get; set; }

        public List<int> VehicleIdList { get; set; }
    }
}
