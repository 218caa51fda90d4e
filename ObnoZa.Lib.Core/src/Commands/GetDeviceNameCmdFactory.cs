/*
 * Names the "GDN" AT command, leaves building it to the base class, and reads its reply with a new
 * GetDeviceNameResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetDeviceNameCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "GDN";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetDeviceNameResFactory();
}
