/*
 * Uploads a custom pattern as one composite command: an "AT+CP=n" header, then one "+CP:" line per
 * pattern line, all run in order by CompositeAtCommand. The header's reply factory and the
 * SetCustomPatternResFactory handed out share the single ContinueResFactory created in the
 * constructor.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Commands;

public class SetCustomPatternCmdFactory : AnswerableAtCommandFactory
{

    public override string Identifier => "CompositeCP";

    private IEnumerable<PatternLine> PatternLines { get; }

    private readonly ContinueResFactory _continueResFactory;

    public SetCustomPatternCmdFactory(IEnumerable<PatternLine> patternLines)
    {
        PatternLines = patternLines;
        _continueResFactory = new ContinueResFactory();
    }

    public override ICommand CreateCommand()
    {
        var commands = new List<ICommandFactory>
        {
            new InitCustomPatternCmdFactory(PatternLines.Count(), _continueResFactory)
        };

        commands.AddRange(PatternLines.Select(patternLine => new SendPatternLineCmdFactory(patternLine)));
        
        return new CompositeAtCommand(commands);
    }

    public override IResponseFactory<IResponse> CreateResponseFactory()
    {
        return new SetCustomPatternResFactory(_continueResFactory);
    }
}
