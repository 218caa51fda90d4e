/*
 * Sends the parameterless query "AT+CP?" and gives each call a fresh GetCustomPatternResFactory to
 * handle the device's answer.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetCustomPatternCmdFactory : AnswerableAtCommandFactory
{

    public override string Identifier => "CP?";
    
    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new GetCustomPatternResFactory();
    }
}
