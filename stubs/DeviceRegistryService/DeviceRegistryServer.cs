/*
 * Stand-in for the device registry service, a server these machines lack, that 004's
 * DeviceServiceClient calls. It listens on 127.0.0.1 only and answers from a JSON data file
 * (devices.json beside it):
 *   POST .../Devices  body: a DeviceIdentifier; 200 with the device's serial number, unique id and
 *                     lock key when both serial number and unique id match a device, else 404.
 *   GET  .../Drivers?deviceType=&platform=&channel=  200 with the latest driver of that channel;
 *                     403 when the channel's drivers need a Token header that was not given; else 404.
 * Run it with `dotnet run --project stubs/DeviceRegistryService [port] [data file]` (port 5080 by
 * default) and point the program at it with ZMOUSE_DEVICE_SERVICE_URL=http://127.0.0.1:5080.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using TormeVex.Common.DeviceRegistryService.QueryResults;

namespace DeviceRegistryService
{
    public class DeviceRegistryServer : IDisposable
    {
        public static readonly string DefaultDataFile = Path.Combine(AppContext.BaseDirectory, "devices.json");

        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        private readonly HttpListener _listener = new HttpListener();
        private readonly RegistryData _data;

        public string Url { get; }

        /// <param name="port">0 picks a free port</param>
        public DeviceRegistryServer(string dataFile, int port = 0)
        {
            _data = JsonSerializer.Deserialize<RegistryData>(File.ReadAllText(dataFile), Json);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var (status, body) = Answer(context.Request);
                context.Response.StatusCode = (int)status;
                if (body != null)
                {
                    var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body));
                    context.Response.ContentType = "application/json";
                    await context.Response.OutputStream.WriteAsync(bytes);
                }
                context.Response.Close();
            }
        }

        private (HttpStatusCode, object) Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path.EndsWith("/Devices", StringComparison.OrdinalIgnoreCase))
            {
                var identifier = JsonSerializer.Deserialize<DeviceIdentifier>(new StreamReader(request.InputStream).ReadToEnd(), Json);
                var device = _data.Devices.FirstOrDefault(d => Convert.FromHexString(d.SerialNumber).AsSpan().SequenceEqual(identifier.SerialNumber ?? Array.Empty<byte>())
                                                               && Convert.FromHexString(d.UniqueId).AsSpan().SequenceEqual(identifier.UniqueId ?? Array.Empty<byte>()));
                if (device == null)
                {
                    return (HttpStatusCode.NotFound, null);
                }
                return (HttpStatusCode.OK, new DeviceRegisterQueryResult
                {
                    DeviceSerialNumber = Ints(device.SerialNumber),
                    DeviceUniqueId = Ints(device.UniqueId),
                    DeviceLockKey = Ints(device.LockKey)
                });
            }
            if (request.HttpMethod == "GET" && path.EndsWith("/Drivers", StringComparison.OrdinalIgnoreCase))
            {
                var query = request.QueryString;
                var drivers = _data.Drivers.Where(d => string.Equals(d.DeviceType, query["deviceType"], StringComparison.OrdinalIgnoreCase)
                                                       && string.Equals(d.Platform, query["platform"], StringComparison.OrdinalIgnoreCase)
                                                       && string.Equals(d.Channel, query["channel"], StringComparison.OrdinalIgnoreCase)).ToList();
                if (drivers.Count == 0)
                {
                    return (HttpStatusCode.NotFound, null);
                }
                var allowed = drivers.Where(d => string.IsNullOrEmpty(d.Token) || d.Token == request.Headers["Token"]).ToList();
                if (allowed.Count == 0)
                {
                    return (HttpStatusCode.Forbidden, null);
                }
                var latest = allowed.OrderBy(d => new Version(d.DriverVersion)).Last();
                return (HttpStatusCode.OK, new DriverQueryResult { DriverVersion = latest.DriverVersion, DownloadUrl = latest.DownloadUrl });
            }
            return (HttpStatusCode.NotFound, null);
        }

        private static int[] Ints(string hex)
        {
            return Convert.FromHexString(hex).Select(b => (int)b).ToArray();
        }

        public static void Main(string[] args)
        {
            var server = new DeviceRegistryServer(args.Length > 1 ? args[1] : DefaultDataFile, args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine($"Device registry stand-in listening on {server.Url}; Ctrl+C stops it.");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        private class RegistryData
        {
            public Device[] Devices { get; set; }
            public Driver[] Drivers { get; set; }
        }

        private class Device
        {
            public string SerialNumber { get; set; }
            public string UniqueId { get; set; }
            public string LockKey { get; set; }
        }

        private class Driver
        {
            public string DeviceType { get; set; }
            public string Platform { get; set; }
            public string Channel { get; set; }
            public string Token { get; set; }
            public string DriverVersion { get; set; }
            public string DownloadUrl { get; set; }
        }
    }
}
