/*
 * Sends "AT+PP=1,r", where r is the repeat count, so a count of five gives "AT+PP=1,5". A new
 * OkResFactory handles the reply.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class PlayPatternCmdFactory(int repeatCount) : AnswerableAtCommandFactory
{

    public override string Identifier => "PP";

    private int RepeatCount { get; } = repeatCount;

    public override ICommand CreateCommand()
    {
        return AtCommand.Prepare(Identifier, ["1", Convert.ToString(RepeatCount)]);
    }

    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new OkResFactory();
    }
}
