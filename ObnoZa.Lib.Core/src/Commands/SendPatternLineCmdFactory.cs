/*
 * Formats one pattern line as "+CP:bits,hex,speed,delay", with no AT prefix. The hex part is
 * ToHex() with its first character dropped. The factory is not answerable, so CompositeAtCommand
 * sends the line without waiting for a reply and only pauses 50 ms afterwards.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Commands;

public class SendPatternLineCmdFactory(PatternLine patternLine) : AtCommandFactory
{
    
    public override string Identifier => "CP";

    private PatternLine PatternLine { get; } = patternLine;

    public override ICommand CreateCommand()
    {
        return AtCommand.Prepare(Identifier,
            [
                Convert.ToString(PatternLine.LedBits),
                PatternLine.Color.ToHex()[1..],
                Convert.ToString(PatternLine.Speed),
                Convert.ToString(PatternLine.Delay)
            ],
            true);
    }
}
