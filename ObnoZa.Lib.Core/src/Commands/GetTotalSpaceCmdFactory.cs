/*
 * Sends the parameterless query "AT+GTSS" and gives each call a fresh GetTotalSpaceResFactory to
 * handle the device's answer.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetTotalSpaceCmdFactory : AnswerableAtCommandFactory
{
    
    public override string Identifier => "GTSS";
    
    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new GetTotalSpaceResFactory();
    }
}
