// Stand-in for the maker's AlreTraServiceSystem.DomainModel.Messages (not to be had): the server
// pushed a changed record (VehicleBase, VehicleOwner, ServiceInfo); published on the event aggregator.
namespace AlreTraServiceSystem.DomainModel.Messages
{
    public class UpdateMessage<T>
    {
        public UpdateMessage(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
