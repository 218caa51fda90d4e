/*
 * Immutable response that holds the total-space value parsed by GetTotalSpaceResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetTotalSpaceResponse : IResponse
{
    public GetTotalSpaceResponse(long totalSpace)
    {
        TotalSpace = totalSpace;
    }

    public long TotalSpace { get; }
}
