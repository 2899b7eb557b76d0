/*
 * Runs the vehicle server as a separate dotnet process and shares one logged-in client with every
 * test in the "Server" collection. The constructor starts the server, points Caliburn's IoC at a
 * single Server and EventAggregator, then logs in and loads vehicle types, the fleet, groups,
 * alarms, live data and location subscriptions, recording the first fleet and groups. Tests can
 * call StopServer and StartServer to drop and restore the client's link. RawClient opens its own
 * TCP connection, sends one-line JSON requests and matches each answer by id. WaitUntil polls a
 * condition set by other threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using Caliburn.Micro;
using ClientServer;
using EvdaVo.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvdaVo.Tests
{
    /// <summary>
    /// xUnit builds one ServerFixture for all test classes marked [Collection("Server")], disposes
    /// it after the last, and does not run those classes in parallel.
    /// </summary>
    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// One stand-in server and one client for all tests (the program's singletons are shared). The client
    /// is joined as AppBootstrapper and LoginViewModel join it.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// Passed to Authentication.Login; if login fails, the fixture's construction fails.
        /// </summary>
        public const string UserName = "yanshi";
        public const string Password = "123456";

        /// <summary>
        /// Null after StopServer, so stopping twice is harmless.
        /// </summary>
        private Process _process;

        public int Port { get; private set; }
        /// <summary>
        /// Given to the server as its last argument on every start, including restarts.
        /// </summary>
        public string SeedPath { get; private set; }
        public EventAggregator Aggregator { get; private set; }
        public Server Server { get; private set; }

        /// <summary>What login loaded, taken before any test changes it.</summary>
        public Result FleetResult { get; private set; }
        /// <summary>
        /// Read from VehicleManager right after InitDataAsync, even when that failed.
        /// </summary>
        public List<int> InitialFleetIds { get; private set; }
        /// <summary>
        /// One string per top-level group and per direct subgroup, as "id name:vehicleIds", e.g. "3
        /// East:7,9"; deeper subgroups are not listed.
        /// </summary>
        public List<string> InitialGroups { get; private set; }

        /// <summary>
        /// Deleted when the fixture is built and when it is disposed, so each run starts with no
        /// saved file.
        /// </summary>
        public static string AlarmSettingsPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory + @"Settings\alarmSettings.json"; }
        }

        public ServerFixture()
        {
            // IoC is set before any method naming the program's singletons is compiled: Mono runs their
            // static constructors (which call IoC) when such a method is JIT-compiled.
            SeedPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            // The port must be known before the Server client below is built with it.
            StartServer(0);
            Aggregator = new EventAggregator();
            Server = new Server("127.0.0.1", Port, new VehicleSerializationMap());
            // Any lookup other than the Server (by key or type) or the aggregator throws at once,
            // naming what was asked for.
            IoC.GetInstance = (type, key) =>
            {
                if (key == "VehicleServer" || type == typeof(Server)) return Server;
                if (type == typeof(IEventAggregator)) return Aggregator;
                throw new InvalidOperationException("no instance of " + (key ?? type.Name));
            };
            IoC.GetAllInstances = type => new object[0];
            IoC.BuildUp = instance => { };
            File.Delete(AlarmSettingsPath);
            // Task.Run starts Login without the caller's synchronization context, so blocking on
            // GetResult cannot wait on a continuation queued to this same thread.
            Task.Run(() => Login()).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Keeps Login a separate method, so the singletons it names are compiled only when it
        /// runs, after IoC is set above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task Login()
        {
            Assert.True(await Server.Run(), "cannot connect to the stand-in server");
            var login = await Authentication.Login(UserName, Password);
            Assert.True(login.IsSuccessed, login.ErrorMessage);
            await VehicleTypeManager.Instance.InitAsync();
            FleetResult = await VehicleManager.Instance.InitDataAsync();
            InitialFleetIds = VehicleManager.Instance.GetVehicleList().Select(v => v.VehicleBase.VehicleId).ToList();
            // Groups load only if the fleet did; FleetResult then holds the group result, so
            // either failure shows in this one property.
            if (FleetResult.IsSuccessed)
                FleetResult = await VehicleGroupManager.Instance.InitDataAsync();
            InitialGroups = VehicleGroupManager.Instance.VehicleGroupList
                .SelectMany(g => new[] { g }.Concat(g.SubGroupList))
                .Select(g => g.GroupId + " " + g.GroupName + ":" + string.Join(",", g.VehicleList.Select(v => v.VehicleBase.VehicleId)))
                .ToList();
            AlarmManager.Instance.Init();
            DynamicDataCenter.Instance.Start();
            await LocationReportStore.Instance.SubscribeVehicles();
        }

        /// <summary>
        /// Starts the server (port 0: a free one) and waits for its "listening" line; a port just freed
        /// may take a moment to be had again.
        /// </summary>
        public void StartServer(int port)
        {
            // Up to five tries, 500 ms apart; the fifth failure throws with the server's error
            // output or "no answer".
            for (int attempt = 1; ; attempt++)
            {
                // The DLL and seed paths are quoted so paths with spaces stay one argument each.
                var psi = new ProcessStartInfo("dotnet", "\"" + FindServerDll() + "\" " + port + " \"" + SeedPath + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                _process = Process.Start(psi);
                // The read runs on a task so the wait below can give up after 30 seconds.
                var line = Task.Run(() => _process.StandardOutput.ReadLine());
                if (line.Wait(30000) && line.Result != null && line.Result.StartsWith("listening on 127.0.0.1:"))
                {
                    Port = int.Parse(line.Result.Substring(line.Result.LastIndexOf(':') + 1));
                    return;
                }
                // Standard error is read only if a line came; after a timeout the process may
                // still run, and ReadToEnd would block until it exits.
                string error = line.IsCompleted ? _process.StandardError.ReadToEnd() : "no answer";
                StopServer();
                if (attempt == 5)
                    throw new InvalidOperationException("the stand-in server did not start: " + error);
                Thread.Sleep(500);
            }
        }

        /// <summary>Stops the server; the client's link drops.</summary>
        public void StopServer()
        {
            // Waiting for exit after Kill gives the process time to end before a restart needs its
            // port.
            if (_process != null && !_process.HasExited)
            {
                _process.Kill();
                _process.WaitForExit(10000);
            }
            _process = null;
        }

        /// <summary>
        /// VEHICLE_SERVER_DLL, or stubs/VehicleServer/bin/**/VehicleServer.dll, preferring the build of
        /// this test's output folder (bin/&lt;X&gt;/...), then the newest.
        /// </summary>
        private static string FindServerDll()
        {
            // A set variable skips the search entirely.
            var env = Environment.GetEnvironmentVariable("VEHICLE_SERVER_DLL");
            if (!string.IsNullOrEmpty(env))
                return env;
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            var parts = new List<string>();
            // Climbs to the folder holding EvdaVo.sln, collecting names outermost first;
            // tests/EvdaVo.Tests/bin/Release/net472 gives [tests, EvdaVo.Tests, bin, Release,
            // net472].
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "EvdaVo.sln")))
            {
                parts.Insert(0, dir.Name);
                dir = dir.Parent;
            }
            if (dir == null)
                throw new InvalidOperationException("repository root not found above " + AppDomain.CurrentDomain.BaseDirectory);
            int bin = parts.IndexOf("bin");
            // The name after "bin", Release in that example; Debug if there is none.
            string outFolder = bin >= 0 && bin + 1 < parts.Count ? parts[bin + 1] : "Debug";
            var serverBin = new DirectoryInfo(Path.Combine(dir.FullName, "stubs", "VehicleServer", "bin"));
            var found = serverBin.Exists ? serverBin.GetFiles("VehicleServer.dll", SearchOption.AllDirectories) : new FileInfo[0];
            // Builds under stubs/VehicleServer/bin/<outFolder>/ sort first (true before false),
            // then the newest write time.
            var best = found
                .OrderByDescending(f => f.FullName.StartsWith(Path.Combine(serverBin.FullName, outFolder) + Path.DirectorySeparatorChar))
                .ThenByDescending(f => f.LastWriteTimeUtc)
                .FirstOrDefault();
            if (best == null)
                throw new InvalidOperationException("VehicleServer.dll not built under " + serverBin.FullName);
            return best.FullName;
        }

        public void Dispose()
        {
            StopServer();
            File.Delete(AlarmSettingsPath);
        }

        /// <summary>Polls cond every 20 ms for at most ms milliseconds.</summary>
        public static async Task<bool> WaitUntil(Func<bool> cond, int ms = 5000)
        {
            var sw = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    if (cond())
                        return true;
                }
                catch (InvalidOperationException)
                {
                    // a collection changed by another thread while read: look again
                }
                // The deadline is checked after cond, so cond runs at least once even with ms 0.
                if (sw.ElapsedMilliseconds > ms)
                    return false;
                await Task.Delay(20);
            }
        }
    }

    /// <summary>
    /// A raw connection to the stand-in server, as a terminal or an operator elsewhere: sends a request
    /// and reads lines until its answer (pushes are skipped).
    /// </summary>
    public sealed class RawClient : IDisposable
    {
        private readonly TcpClient _client = new TcpClient();
        private readonly StreamReader _reader;
        private readonly StreamWriter _writer;
        /// <summary>
        /// Counts requests on this connection; the answer is found by this id, so lines with other
        /// ids, such as pushes, are read and dropped.
        /// </summary>
        private int _id;

        public RawClient(int port)
        {
            _client.Connect("127.0.0.1", port);
            var stream = _client.GetStream();
            // UTF-8 without a byte-order mark, so the first line sent starts with JSON; each
            // request is one "\n"-ended line, flushed at once.
            _reader = new StreamReader(stream, new UTF8Encoding(false));
            _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }

        public async Task<JToken> Request(string type, object data)
        {
            int id = ++_id;
            var request = new JObject { ["id"] = id, ["type"] = type, ["data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data) };
            await _writer.WriteLineAsync(request.ToString(Newtonsoft.Json.Formatting.None));
            while (true)
            {
                var read = _reader.ReadLineAsync();
                // Each line gets 10 seconds; a timeout or a closed connection (null line) throws
                // IOException.
                if (await Task.WhenAny(read, Task.Delay(10000)) != read || read.Result == null)
                    throw new IOException("no answer to " + type);
                var msg = JObject.Parse(read.Result);
                if ((int?)msg["id"] != id)
                    continue;
                // An answer with ok false fails the test with the server's error text; otherwise
                // its data is returned.
                Assert.True((bool)msg["ok"], type + ": " + (string)msg["error"]);
                return msg["data"];
            }
        }

        /// <summary>A terminal's report of a vehicle's position (60 km/h heading east by GPS unless told), with an optional alarm.</summary>
        public Task<JToken> Report(int vehicleId, double latitude, double longitude, string alarmType = null,
                                   double speed = 60, double direction = 90, string positionMode = "GPS")
        {
            // Mileage is always 100; with no alarm, AlarmType is sent as JSON null.
            return Request("Report", new { VehicleId = vehicleId, Latitude = latitude, Longitude = longitude, Speed = speed,
                                           Direction = direction, PositionMode = positionMode, Mileage = 100.0, AlarmType = alarmType });
        }

        public void Dispose()
        {
            _client.Close();
        }
    }
}
