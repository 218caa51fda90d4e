/*
 * Sends the parameterless query "AT+WC?" and gives each call a fresh GetWiFiConfigResFactory to
 * handle the device's answer.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses.WiFi;

namespace ObnoZa.Lib.Core.Commands;

public class GetWiFiConfigCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "WC?";
    
    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new GetWiFiConfigResFactory();
    }
}
