// Stand-in for the maker's AlreTraUtils library (not to be had): JSON text of objects, handed on
// to Newtonsoft.Json.
using Newtonsoft.Json;

namespace AlreTraUtils
{
    public static class JsonHelper
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
