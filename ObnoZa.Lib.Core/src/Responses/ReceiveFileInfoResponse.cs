/*
 * One listing entry: a name, whether it is a file or directory, and its size.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class ReceiveFileInfoResponse(string fileName, FileType fileType, long fileSize)
{
    public string FileName => fileName;

    public FileType FileType => fileType;

    public long FileSize => fileSize;
}
