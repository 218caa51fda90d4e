/*
 * Names the "GFL" AT command, leaves building it to the base class, and reads its reply with a new
 * GetFileListResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetFileListCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "GFL";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetFileListResFactory();
}
