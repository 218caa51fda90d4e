/*
 * Names the "UMSA?" AT command, leaves building it to the base class, and reads its reply with a
 * new GetAllowMassStorageResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetAllowMassStorageCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "UMSA?";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetAllowMassStorageResFactory();
}
