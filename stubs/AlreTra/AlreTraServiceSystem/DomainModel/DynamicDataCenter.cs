// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): hands what the vehicle
// server pushes (LocationReport, OnlineStatus, Alarm, UpdateMessage<VehicleBase / VehicleOwner /
// ServiceInfo>, VehiclesChangedMessage) to the event aggregator.
using Caliburn.Micro;
using ClientServer;

namespace AlreTraServiceSystem.DomainModel
{
    public class DynamicDataCenter
    {
        public static readonly DynamicDataCenter Instance = new DynamicDataCenter();

        private readonly object _sync = new object();
        private Server _server;

        private DynamicDataCenter() { }

        /// <summary>From now on every push is published; calling it again changes nothing.</summary>
        public void Start()
        {
            var server = ServerAccess.Server;
            lock (_sync)
            {
                if (_server == server)
                    return;
                if (_server != null)
                    _server.MessageReceived -= publish;
                server.MessageReceived += publish;
                _server = server;
            }
        }

        private void publish(object message)
        {
            IoC.Get<IEventAggregator>().Publish(message);
        }
    }
}
