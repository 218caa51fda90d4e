/*
 * Holds the name and size reported for a file being deleted.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class DeleteFileInfoResponse(string fileName, long fileSize)
{
    public string FileName => fileName;

    public long FileSize => fileSize;
}
