/*
 * Immutable response that carries the Wi-Fi SSID and password strings exactly as
 * GetWiFiConfigResFactory received them.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses.WiFi;

public class GetWiFiConfigResponse : IResponse
{
    public GetWiFiConfigResponse(string ssid, string password)
    {
        Ssid = ssid;
        Password = password;
    }

    public string Ssid { get; }
    public string Password { get; }
}
