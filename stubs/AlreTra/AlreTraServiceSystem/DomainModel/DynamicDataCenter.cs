// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): hands what the vehicle
// server pushes (LocationReport, OnlineStatus, Alarm, UpdateMessage<VehicleBase / VehicleOwner /
// ServiceInfo>, VehiclesChangedMessage) to the event aggregator.
using Caliburn.Micro;

namespace AlreTraServiceSystem.DomainModel
{
    public class DynamicDataCenter
    {
        public static readonly DynamicDataCenter Instance = new DynamicDataCenter();

        private DynamicDataCenter() { }

        /// <summary>From now on every push is published; calling it again changes nothing.</summary>
        public void Start()
        {
            var server = ServerAccess.Server;
            server.MessageReceived -= publish;
            server.MessageReceived += publish;
        }

        private void publish(object message)
        {
            IoC.Get<IEventAggregator>().Publish(message);
        }
    }
}
