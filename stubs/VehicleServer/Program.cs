// Stand-in for the vehicle server (not to be had): a loopback TCP server holding the fleet in
// memory, loaded from a seed file.
//   dotnet VehicleServer.dll <port> <seedfile>      (port 0: any free port; the line printed names it)
// Protocol: one JSON object per line (UTF-8).
//   request  {"id":7,"type":"GetVehicleBases","data":{...}}
//   response {"id":7,"ok":true,"error":"","data":...}
//   push     {"push":"LocationReport","data":{...}}
// Every request is answered on the connection it came on; see VehicleService for the types.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VehicleServer;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: VehicleServer <port> <seedfile>");
            return 2;
        }

        Seed seed;
        try
        {
            seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(args[1]), Json.Settings);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("cannot read seed file " + args[1] + ": " + ex.Message);
            return 1;
        }

        var service = new VehicleService(seed);
        var listener = new TcpListener(IPAddress.Loopback, port);
        try
        {
            listener.Start();
        }
        catch (SocketException ex)
        {
            Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + ex.Message);
            return 1;
        }

        // Nothing else is written to stdout, so a caller that stops reading it never blocks the server.
        Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        Console.Out.Flush();

        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            var connection = new Connection(client, service);
            _ = Task.Run(connection.Run);
        }
    }
}

public static class Json
{
    public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        DateTimeZoneHandling = DateTimeZoneHandling.Local,
    };

    public static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);
}

/// <summary>One client (or terminal) connection.</summary>
public class Connection
{
    private readonly TcpClient _client;
    private readonly VehicleService _service;
    private readonly object _writeLock = new object();
    private StreamWriter _writer;

    public Connection(TcpClient client, VehicleService service)
    {
        _client = client;
        _service = service;
    }

    /// <summary>Vehicles whose reports this client gets pushed; null: all; empty: none (not subscribed).</summary>
    public HashSet<int> Subscription { get; set; } = new HashSet<int>();

    /// <summary>Vehicles that reported through this connection (it is their terminal).</summary>
    public HashSet<int> TerminalOf { get; } = new HashSet<int>();

    public bool IsSubscribedTo(int vehicleId) => Subscription == null || Subscription.Contains(vehicleId);

    public async Task Run()
    {
        var stream = _client.GetStream();
        _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        var reader = new StreamReader(stream, new UTF8Encoding(false));
        _service.Add(this);
        try
        {
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                Handle(line);
            }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        finally
        {
            _service.Remove(this);
            _client.Close();
        }
    }

    private void Handle(string line)
    {
        JToken id = null;
        string type = null;
        try
        {
            var request = JObject.Parse(line);
            id = request["id"];
            type = (string)request["type"];
            var data = request["data"];
            var pushes = new List<Action>();
            JToken answer = _service.Handle(this, type, data, pushes);
            Send(new JObject { ["id"] = id, ["ok"] = true, ["error"] = "", ["data"] = answer ?? JValue.CreateNull() });
            // Pushes go out after the answer, so the requester sees its answer first.
            foreach (var push in pushes)
                push();
        }
        catch (Exception ex)
        {
            var message = ex is ServiceException ? ex.Message : (type ?? "请求") + " 处理失败: " + ex.Message;
            Send(new JObject { ["id"] = id, ["ok"] = false, ["error"] = message, ["data"] = JValue.CreateNull() });
        }
    }

    public void Send(JObject message)
    {
        try
        {
            lock (_writeLock)
                _writer.WriteLine(message.ToString(Formatting.None));
        }
        catch (Exception)
        {
            // The connection is going away; its reader ends it.
        }
    }

    public void Push(string name, object data)
    {
        Send(new JObject { ["push"] = name, ["data"] = JToken.FromObject(data, Json.Serializer) });
    }
}

/// <summary>An error the client is told as it is.</summary>
public class ServiceException : Exception
{
    public ServiceException(string message) : base(message) { }
}
