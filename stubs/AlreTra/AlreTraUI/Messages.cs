// Stand-in for the maker's AlreTraUI library (not to be had): the message published when a dock
// window has loaded its screens.
namespace AlreTraUI
{
    public class DockWindowLoadedMessage
    {
        public DockWindowLoadedMessage(string contract)
        {
            Contract = contract;
        }

        /// <summary>The contract of the dock window that loaded, e.g. "Vehicle".</summary>
        public string Contract { get; private set; }
    }
}
