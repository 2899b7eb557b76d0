// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): how the stores reach
// the vehicle server (the Server exported as "VehicleServer") and decode its answers.
using System;
using System.Threading.Tasks;
using AlreTraCommon;
using Caliburn.Micro;
using ClientServer;

namespace AlreTraServiceSystem.DomainModel
{
    internal static class ServerAccess
    {
        public static Server Server
        {
            get { return IoC.Get<Server>("VehicleServer"); }
        }

        /// <summary>A request whose answer carries a value of type T.</summary>
        public static async Task<Result<T>> Request<T>(string type, object data)
        {
            var server = Server;
            var response = await server.Request(type, data);
            if (!response.IsSuccessed)
                return new Result<T>(false, response.ErrorMessage);
            try
            {
                return new Result<T>(server.SerializationMap.ToObject<T>(response.Value));
            }
            catch (Exception ex)
            {
                return new Result<T>(false, "无法解析服务器的应答:" + ex.Message);
            }
        }

        /// <summary>A request whose answer carries only success or an error.</summary>
        public static async Task<Result> Request(string type, object data)
        {
            var response = await Server.Request(type, data);
            return new Result(response.IsSuccessed, response.ErrorMessage);
        }
    }
}
