/*
 * Names the "GID" AT command, leaves building it to the base class, and reads its reply with a new
 * GetDeviceIdResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetDeviceIdCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "GID";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetDeviceIdResFactory();
}
