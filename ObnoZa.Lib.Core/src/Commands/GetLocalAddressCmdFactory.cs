/*
 * Names the "GLHA" AT command, leaves building it to the base class, and reads its reply with a
 * new GetLocalAddressResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetLocalAddressCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "GLHA";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetLocalAddressResFactory();
}
