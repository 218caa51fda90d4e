/*
 * Builds a GetWiFiConfigResponse from a "+WC" response. The first parameter is the SSID and the
 * second is the password, and neither is parsed.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses.WiFi;

namespace ObnoZa.Lib.Core.Responses.WiFi;

public class GetWiFiConfigResFactory : AtResponseFactory<GetWiFiConfigResponse>
{
    public override string Identifier => "+WC";
    public override void ProcessResponse(string[] parameters)
    {
        var res = new GetWiFiConfigResponse(parameters[0], parameters[1]);
        OnResponseReceived(res);
    }
}
