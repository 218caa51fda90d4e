// Stand-in for the vendor's web API (latest app version and latest device firmware),
// which cannot be reached here.
// Usage: VendorWebStandIn [--port 5080] [--app-version 1.0.0] [--firmware-version x.y.z] [--firmware-file path]
using VendorWebStandIn;

int port = 5080;
string appVersion = "1.0.0";
string? firmwareVersion = null, firmwareFile = null;
for (int i = 0; i < args.Length; i += 2)
{
    var value = i + 1 < args.Length ? args[i + 1] : null;
    switch (args[i])
    {
        case "--port" when int.TryParse(value, out var p): port = p; break;
        case "--app-version" when value != null: appVersion = value; break;
        case "--firmware-version" when value != null: firmwareVersion = value; break;
        case "--firmware-file" when value != null: firmwareFile = value; break;
        default:
            Console.Error.WriteLine($"bad argument: {args[i]}");
            return 2;
    }
}
if (firmwareFile != null && !File.Exists(firmwareFile))
{
    Console.Error.WriteLine($"firmware file not found: {firmwareFile}");
    return 2;
}

using var server = new VendorWebServer(port, appVersion, firmwareVersion, firmwareFile);
server.Start();
Console.WriteLine(server.BaseAddress);

var stop = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.TrySetResult(); };
_ = Task.Run(() => { while (Console.In.ReadLine() != null) { } stop.TrySetResult(); });
await stop.Task;
return 0;
