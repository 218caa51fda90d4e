/*
 * Names the "DB?" AT command, leaves building it to the base class, and reads its reply with a new
 * GetDisplayBrightnessResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetDisplayBrightnessCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "DB?";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetDisplayBrightnessResFactory();
}
