/*
 * Sends the parameterless query "AT+SC?" and gives each call a fresh GetSolidColorResFactory to
 * handle the device's answer.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetSolidColorCmdFactory : AnswerableAtCommandFactory
{

    public override string Identifier => "SC?";

    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new GetSolidColorResFactory();
    }
}
