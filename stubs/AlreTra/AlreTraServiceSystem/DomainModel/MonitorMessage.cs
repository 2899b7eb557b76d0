// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): the item type of a
// vehicle's monitor message list (nothing in the program fills or shows that list).

namespace AlreTraServiceSystem.DomainModel
{
    public class MonitorMessage
    {
    }
}
