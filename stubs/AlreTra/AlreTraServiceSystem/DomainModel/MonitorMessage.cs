// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): a message shown in a
// vehicle's monitor message list.
using System;

namespace AlreTraServiceSystem.DomainModel
{
    public class MonitorMessage
    {
        public DateTime Time { get; set; }

        public string Content { get; set; }
    }
}
