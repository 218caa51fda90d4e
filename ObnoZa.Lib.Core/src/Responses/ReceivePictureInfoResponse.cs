/*
 * One picture-list entry: the picture's name and size.
 */
namespace ObnoZa.Lib.Core.Responses;

public class ReceivePictureInfoResponse(string fileName, long fileSize)
{
    public string FileName => fileName;

    public long FileSize => fileSize;
}
