// Stand-in for the vendor's web API (latest app version and latest device firmware),
// which cannot be reached here.
using System.Net;
using System.Text;
using System.Text.Json;

namespace VendorWebStandIn;

public sealed class VendorWebServer : IDisposable
{
    const string AppLatest = "/versioning/api/obnozademo_YOUR_APP_ID/latest";
    const string FirmwareLatest = "/versioning/api/obnozafirmware_YOUR_APP_ID/latest";
    const string FirmwareFile = "/versioning/api/obnozafirmware_YOUR_APP_ID/file";

    readonly HttpListener listener = new();
    readonly string appVersion;
    readonly string? firmwareVersion, firmwareFile;

    public VendorWebServer(int port, string appVersion, string? firmwareVersion, string? firmwareFile)
    {
        BaseAddress = $"http://127.0.0.1:{port}";
        listener.Prefixes.Add(BaseAddress + "/");
        this.appVersion = appVersion;
        this.firmwareVersion = firmwareVersion;
        this.firmwareFile = firmwareFile;
    }

    public string BaseAddress { get; }

    public void Start()
    {
        listener.Start();
        _ = Task.Run(Loop);
    }

    async Task Loop()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch { return; } // listener stopped
            _ = Task.Run(() => Serve(context));
        }
    }

    void Serve(HttpListenerContext context)
    {
        var response = context.Response;
        try
        {
            byte[]? body = null;
            var type = "application/json";
            if (context.Request.HttpMethod == "GET")
            {
                switch (context.Request.Url?.AbsolutePath)
                {
                    case AppLatest: body = Json(appVersion); break;
                    case FirmwareLatest when firmwareVersion != null: body = Json(firmwareVersion); break;
                    case FirmwareFile when firmwareFile != null && File.Exists(firmwareFile):
                        body = File.ReadAllBytes(firmwareFile);
                        type = "application/octet-stream";
                        break;
                }
            }
            if (body == null) { response.StatusCode = 404; response.ContentLength64 = 0; return; }
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body);
        }
        catch { } // client went away
        finally { try { response.Close(); } catch { } }
    }

    static byte[] Json(string version) => Encoding.UTF8.GetBytes(
        $"{{\"message\": \"Successfully got latest version\", \"version\": {JsonSerializer.Serialize(version)}}}");

    public void Dispose() => listener.Close();
}
