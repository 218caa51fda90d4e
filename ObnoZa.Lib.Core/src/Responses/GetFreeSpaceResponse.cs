/*
 * Immutable response that holds the free-space value parsed by GetFreeSpaceResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetFreeSpaceResponse : IResponse
{
    public GetFreeSpaceResponse(long freeSpace)
    {
        FreeSpace = freeSpace;
    }

    public long FreeSpace { get; }
}
