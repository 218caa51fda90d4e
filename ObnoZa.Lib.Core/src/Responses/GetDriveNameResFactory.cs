/*
 * Derives from ResponseFactory rather than AtResponseFactory, so it takes a ready drive name
 * string, not parsed parameters, and forwards it as a GetDriveNameResponse.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetDriveNameResFactory : ResponseFactory<GetDriveNameResponse>
{
    public override string Identifier => "FileSystem-GetDrive";

    /// <summary>
    /// The name is stored as given, with no trimming or validation.
    /// </summary>
    public void ProcessResponse(string name)
    {
        GetDriveNameResponse response = new GetDriveNameResponse(name);
        OnResponseReceived(response);
    }
}

public class GetDriveNameResponse : IResponse
{
    public GetDriveNameResponse(string drive)
    {
        Drive = drive;
    }

    public string Drive { get; }
}
