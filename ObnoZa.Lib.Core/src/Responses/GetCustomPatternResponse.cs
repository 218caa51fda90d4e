/*
 * Carries a sequence of PatternLine values as a response, keeping the sequence reference as passed
 * without copying or enumerating it.
 */
using System.Collections.Generic;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Responses;

public class GetCustomPatternResponse : IResponse
{
    public GetCustomPatternResponse(IEnumerable<PatternLine> patternLines)
    {
        PatternLines = patternLines;
    }

    public IEnumerable<PatternLine> PatternLines { get; }
}
