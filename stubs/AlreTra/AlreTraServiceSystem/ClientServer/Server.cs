// Stand-in for the maker's ClientServer library (not to be had): the TCP link to the vehicle
// server. Protocol (see stubs/VehicleServer): one JSON object per line, UTF-8.
//   request  {"id":7,"type":"GetVehicleBases","data":{...}}
//   response {"id":7,"ok":true,"error":"","data":...}
//   push     {"push":"LocationReport","data":{...}}   (no id; decoded by the VehicleSerializationMap)
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using Newtonsoft.Json.Linq;

namespace ClientServer
{
    public class Server
    {
        /// <summary>How long a request waits for its response.</summary>
        private const int RequestTimeout = 10000;
        /// <summary>How often, and how far apart, Reconnect tries.</summary>
        private const int ReconnectTries = 3;
        private const int ReconnectInterval = 1000;

        private readonly object _sync = new object();
        private readonly SemaphoreSlim _connectLock = new SemaphoreSlim(1, 1);
        private readonly ConcurrentDictionary<int, TaskCompletionSource<JObject>> _pending = new ConcurrentDictionary<int, TaskCompletionSource<JObject>>();
        private TcpClient _client;
        private StreamWriter _writer;
        private int _lastId;
        private bool _connected;

        public Server(string ip, int port, VehicleSerializationMap map)
        {
            IP = ip;
            Port = port;
            SerializationMap = map;
        }

        private string IP { get; set; }

        private int Port { get; set; }

        public VehicleSerializationMap SerializationMap { get; private set; }

        public bool Connected
        {
            get { return _connected; }
        }

        /// <summary>Raised when the link drops (false) or is made again (true).</summary>
        public event Action<bool, Server> ConnectionChanged;

        /// <summary>Every message the server pushes, decoded by the map (DynamicDataCenter publishes them).</summary>
        public event Action<object> MessageReceived;

        /// <summary>Connects unless already connected; true when the link is up.</summary>
        public async Task<bool> Run()
        {
            return await connect(false);
        }

        /// <summary>Tries a few times to make the link again; true when it is up.</summary>
        public async Task<bool> Reconnect()
        {
            for (int i = 0; i < ReconnectTries; i++)
            {
                if (await connect(true))
                    return true;
                await Task.Delay(ReconnectInterval);
            }
            return Connected;
        }

        private async Task<bool> connect(bool notify)
        {
            await _connectLock.WaitAsync();
            try
            {
                if (_connected)
                    return true;

                var client = new TcpClient();
                try
                {
                    await client.ConnectAsync(IP, Port);
                }
                catch (Exception ex)
                {
                    client.Close();
                    Logger.Error("连接车辆服务器失败:" + ex.Message);
                    return false;
                }

                var stream = client.GetStream();
                lock (_sync)
                {
                    _client = client;
                    _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    _connected = true;
                }
                var reader = new StreamReader(stream, new UTF8Encoding(false));
                var loop = Task.Run(() => readLoop(client, reader));
            }
            finally
            {
                _connectLock.Release();
            }

            if (notify)
                raiseConnectionChanged(true);
            return true;
        }

        private async Task readLoop(TcpClient client, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    if (line.Length == 0)
                        continue;
                    JObject msg;
                    try
                    {
                        msg = JObject.Parse(line);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("无法解析服务器消息:" + ex.Message);
                        continue;
                    }
                    dispatch(msg);
                }
            }
            catch (Exception)
            {
                // The link broke; handled below like an orderly close.
            }
            linkLost(client);
        }

        private void dispatch(JObject msg)
        {
            var push = (string)msg["push"];
            if (push != null)
            {
                object message;
                try
                {
                    message = SerializationMap.Deserialize(push, msg["data"]);
                }
                catch (Exception ex)
                {
                    Logger.Error("无法解析推送消息 " + push + ":" + ex.Message);
                    return;
                }
                var handler = MessageReceived;
                if (message != null && handler != null)
                {
                    try
                    {
                        handler(message);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("处理推送消息 " + push + " 失败:" + ex.Message);
                    }
                }
                return;
            }

            var id = (int?)msg["id"];
            TaskCompletionSource<JObject> tcs;
            if (id != null && _pending.TryRemove(id.Value, out tcs))
                tcs.TrySetResult(msg);
        }

        private void linkLost(TcpClient client)
        {
            lock (_sync)
            {
                if (_client != client)
                    return;
                _client = null;
                _writer = null;
                _connected = false;
            }
            client.Close();

            foreach (var id in _pending.Keys)
            {
                TaskCompletionSource<JObject> tcs;
                if (_pending.TryRemove(id, out tcs))
                    tcs.TrySetResult(null);
            }
            raiseConnectionChanged(false);
        }

        private void raiseConnectionChanged(bool connected)
        {
            var handler = ConnectionChanged;
            if (handler != null)
                handler(connected, this);
        }

        /// <summary>
        /// Sends a request and waits for its response. The value is the response's data (null
        /// when it has none); failure when not connected, on time-out, a dropped link or an
        /// error the server answers.
        /// </summary>
        public async Task<Result<JToken>> Request(string type, object data = null)
        {
            int id = Interlocked.Increment(ref _lastId);
            var request = new JObject();
            request["id"] = id;
            request["type"] = type;
            request["data"] = data == null ? JValue.CreateNull() : SerializationMap.ToToken(data);

            var tcs = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                lock (_sync)
                {
                    if (!_connected)
                        return new Result<JToken>(false, "未连接到车辆服务器");
                    _pending[id] = tcs;
                    _writer.WriteLine(request.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
            catch (Exception ex)
            {
                TaskCompletionSource<JObject> removed;
                _pending.TryRemove(id, out removed);
                return new Result<JToken>(false, "发送请求失败:" + ex.Message);
            }

            var finished = await Task.WhenAny(tcs.Task, Task.Delay(RequestTimeout));
            if (finished != tcs.Task)
            {
                TaskCompletionSource<JObject> removed;
                _pending.TryRemove(id, out removed);
                return new Result<JToken>(false, "请求超时");
            }

            var response = tcs.Task.Result;
            if (response == null)
                return new Result<JToken>(false, "与车辆服务器的连接已断开");
            if (!(bool)response["ok"])
                return new Result<JToken>(false, (string)response["error"]);
            return new Result<JToken>(response["data"]);
        }
    }
}
