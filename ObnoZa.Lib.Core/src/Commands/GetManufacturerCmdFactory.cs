/*
 * Names the "GMN" AT command, leaves building it to the base class, and reads its reply with a new
 * GetManufacturerResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetManufacturerCmdFactory : AnswerableAtCommandFactory
{
    public override string Identifier => "GMN";

    public override IResponseFactory<IResponse> CreateResponseFactory() => new GetManufacturerResFactory();
}
