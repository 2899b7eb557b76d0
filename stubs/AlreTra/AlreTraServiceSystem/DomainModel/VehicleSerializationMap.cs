// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): how the domain types
// travel between Server and the vehicle server. JSON (Newtonsoft) with enums as their names and
// times as local times; each push name maps to the message it is published as.
using System;
using System.Collections.Generic;
using AlreTraServiceSystem.DomainModel.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace AlreTraServiceSystem.DomainModel
{
    public class VehicleSerializationMap
    {
        private readonly JsonSerializer _serializer;
        private readonly Dictionary<string, Func<JToken, object>> _pushes = new Dictionary<string, Func<JToken, object>>();

        public VehicleSerializationMap()
        {
            var settings = new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                NullValueHandling = NullValueHandling.Include,
            };
            settings.Converters.Add(new StringEnumConverter());
            _serializer = JsonSerializer.Create(settings);

            _pushes["LocationReport"] = t => ToObject<LocationReport>(t);
            _pushes["OnlineStatus"] = t => ToObject<OnlineStatus>(t);
            _pushes["Alarm"] = t => ToObject<Alarm>(t);
            _pushes["UpdateVehicleBase"] = t => new UpdateMessage<VehicleBase>(ToObject<VehicleBase>(t));
            _pushes["UpdateVehicleOwner"] = t => new UpdateMessage<VehicleOwner>(ToObject<VehicleOwner>(t));
            _pushes["UpdateServiceInfo"] = t => new UpdateMessage<ServiceInfo>(ToObject<ServiceInfo>(t));
            _pushes["VehiclesChanged"] = t => new VehiclesChangedMessage(
                ToObject<List<int>>(t["VehicleIdList"]), ToObject<ChangeType>(t["ChangeType"]));
        }

        /// <summary>The JSON form of a domain object (or of a request's data).</summary>
        public JToken ToToken(object value)
        {
            return JToken.FromObject(value, _serializer);
        }

        /// <summary>A domain object from its JSON form; default(T) for a missing or null token.</summary>
        public T ToObject<T>(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return default(T);
            return token.ToObject<T>(_serializer);
        }

        /// <summary>The message a push of that name carries; null for a name it does not know.</summary>
        public object Deserialize(string pushName, JToken data)
        {
            Func<JToken, object> decode;
            if (!_pushes.TryGetValue(pushName, out decode))
                return null;
            return decode(data);
        }
    }
}
