/*
 * Names the "SAD?" AT command, leaves building it to the base class, and reads its reply with a
 * new GetShowAfterDropResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetShowAfterDropCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "SAD?";
    
    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetShowAfterDropResFactory();
}
