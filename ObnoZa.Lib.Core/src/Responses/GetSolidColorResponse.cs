/*
 * Immutable response that holds one SolidColor value.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Responses;

public class GetSolidColorResponse(SolidColor color) : IResponse
{
    public SolidColor Color { get; } = color;
}
