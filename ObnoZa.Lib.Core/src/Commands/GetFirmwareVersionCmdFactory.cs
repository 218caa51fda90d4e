/*
 * Names the "GFV" AT command, leaves building it to the base class, and reads its reply with a new
 * GetFirmwareVersionResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetFirmwareVersionCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "GFV";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetFirmwareVersionResFactory();
}
