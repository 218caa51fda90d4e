/*
 * Wraps the file contents received from the device in a MemoryStream.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetFileResponse(MemoryStream data) : IResponse
{
    public MemoryStream Data => data;
}
