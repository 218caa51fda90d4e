/*
 * Wraps a single PatternLine, built by ReceivePatternLineResFactory from a "+CP" response, in an
 * immutable response.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Responses;

public class ReceivePatternLineResponse : IResponse
{
    public ReceivePatternLineResponse(PatternLine patternLine)
    {
        PatternLine = patternLine;
    }

    public PatternLine PatternLine { get; }
}
