/*
 * Final result of a delete: the file's name and size.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class DeleteFileResponse(string fileName, long fileSize) : IResponse
{
    public string FileName => fileName;

    public long FileSize => fileSize;
}
