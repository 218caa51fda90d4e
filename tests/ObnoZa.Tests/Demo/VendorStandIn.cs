using System.Net;
using System.Net.Sockets;
using VendorWebStandIn;

namespace ObnoZa.Tests.Demo;

/// <summary>
/// Starts the vendor web stand-in on a free local port and points the app at it.
/// </summary>
public static class VendorStandIn
{
    public static VendorWebServer Start(string appVersion, string? firmwareVersion = null, string? firmwareFile = null)
    {
        var server = new VendorWebServer(FreePort(), appVersion, firmwareVersion, firmwareFile);
        server.Start();
        Environment.SetEnvironmentVariable("OBNOZA_VENDOR_API", server.BaseAddress);
        return server;
    }

    /// <summary>
    /// Points the app at a local port where nothing answers.
    /// </summary>
    public static void PointAtNothing() =>
        Environment.SetEnvironmentVariable("OBNOZA_VENDOR_API", $"http://127.0.0.1:{FreePort()}");

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
