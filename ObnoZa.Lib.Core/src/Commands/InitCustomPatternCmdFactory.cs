/*
 * Sends "AT+CP=n" for n pattern lines, so three lines give "AT+CP=3". Instead of creating a new
 * reply factory, it hands back the ContinueResFactory passed in, so the caller and this command
 * share one instance.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class InitCustomPatternCmdFactory(
    int lineAmount,
    ContinueResFactory continueResFactory)
    : AnswerableAtCommandFactory
{
    
    public override string Identifier => "CP";
    
    private int LineAmount { get; } = lineAmount;

    public override ICommand CreateCommand()
    {
        return AtCommand.Prepare(Identifier, [Convert.ToString(LineAmount)]);
    }

    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return continueResFactory;
    }
}
