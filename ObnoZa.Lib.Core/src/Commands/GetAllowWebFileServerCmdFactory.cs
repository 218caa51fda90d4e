/*
 * Names the "AWFS?" AT command, leaves building it to the base class, and reads its reply with a
 * new GetAllowWebFileServerResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetAllowWebFileServerCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "AWFS?";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetAllowWebFileServerResFactory();
}
