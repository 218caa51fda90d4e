/*
 * Names the "RST" AT command, leaves building it to the base class, and reads its reply with a new
 * OkResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class RestartDeviceCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "RST";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new OkResFactory();
}
