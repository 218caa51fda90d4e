/*
 * Wraps a MemoryStream in a GetFileResponse for OnResponseReceived, and also declares
 * UploadFileResponse, a memberless response type.
 */
using System.IO;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetFileResFactory : ResponseFactory<GetFileResponse>
{
    public override string Identifier => "FileSystem-GetFile";

    /// <summary>
    /// The stream object itself is forwarded; its position is not reset here.
    /// </summary>
    public void ProcessResponse(MemoryStream data)
    {
        GetFileResponse response = new GetFileResponse(data);
        OnResponseReceived(response);
    }
}

public class UploadFileResponse : IResponse
{
}
