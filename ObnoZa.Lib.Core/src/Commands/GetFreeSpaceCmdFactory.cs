/*
 * Sends the parameterless query "AT+GFSS" and gives each call a fresh GetFreeSpaceResFactory to
 * handle the device's answer.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetFreeSpaceCmdFactory : AnswerableAtCommandFactory
{
    
    public override string Identifier => "GFSS";
    
    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new GetFreeSpaceResFactory();
    }
}
