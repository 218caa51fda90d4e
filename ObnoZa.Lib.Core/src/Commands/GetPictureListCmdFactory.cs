/*
 * Names the "GPL" AT command, leaves building it to the base class, and reads its reply with a new
 * GetPictureListResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetPictureListCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "GPL";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetPictureListResFactory();
}
