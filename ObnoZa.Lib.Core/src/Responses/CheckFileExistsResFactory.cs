/*
 * Wraps a boolean file-existence result in a CheckFileExistsResponse and hands it to
 * OnResponseReceived.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class CheckFileExistsResFactory : ResponseFactory<CheckFileExistsResponse>
{
    public override string Identifier => "FileSystem-CheckFileExists";

    public void ProcessResponse(bool exists)
    {
        CheckFileExistsResponse response = new CheckFileExistsResponse(exists);
        OnResponseReceived(response);
    }
}
