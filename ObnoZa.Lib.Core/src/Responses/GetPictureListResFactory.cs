/*
 * Builds a picture list from picture-info sub-replies ended by an OK reply, mapping each picture
 * name to its size. Identifiers are routed to two inner factories; their events fill the map, and
 * the OK event sets Completed and raises a single GetPictureListResponse.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetPictureListResFactory : CompositeAtResponseFactory<GetPictureListResponse>
{
    public override string Identifier => "CompositePL";
    private readonly ReceivePictureInfoResFactory _pictureInfoResFactory = new();
    private readonly OkResFactory _okResponseFactory = new();
    /// <summary>
    /// A repeated picture name makes Add throw, since names are the keys.
    /// </summary>
    private readonly Dictionary<string, long> _files = new();

    public GetPictureListResFactory()
    {
        _pictureInfoResFactory.ResponseReceived += PictureInfoResponseReceived;
        _okResponseFactory.ResponseReceived += OkResponseReceived;
    }

    public override void ProcessResponse(string[] parameters)
    {
        if (!Completed) throw new InvalidOperationException(
            "CompositeResponse has not completed before being processed.");

        // Removing the handlers means a second OK no longer reaches this instance, so only one
        // response is raised.
        _pictureInfoResFactory.ResponseReceived -= PictureInfoResponseReceived;
        _okResponseFactory.ResponseReceived -= OkResponseReceived;

        var response = new GetPictureListResponse(_files);

        OnResponseReceived(response);
    }

    public override bool ExpectingResponse(string identifier)
    {
        // Open to any identifier until the OK arrives, then only to picture-info and OK
        // identifiers.
        if (Completed && !_pictureInfoResFactory.MatchesIdentifier(identifier))
            return _okResponseFactory.MatchesIdentifier(identifier);

        return true;
    }

    public override void ProcessSubResponse(string identifier, string[] parameters)
    {
        if (_pictureInfoResFactory.MatchesIdentifier(identifier))
        {
            _pictureInfoResFactory.ProcessResponse(parameters);
        }
        else if (_okResponseFactory.MatchesIdentifier(identifier))
        {
            _okResponseFactory.ProcessResponse(parameters);
        }
    }

    private void PictureInfoResponseReceived(ReceivePictureInfoResponse response)
    {
        if (Completed) return; // Safeguard against duplicate PictureInfo responses.

        _files.Add(response.FileName, response.FileSize);
    }

    private void OkResponseReceived(OkResponse response)
    {
        Completed = true;
        ProcessResponse([]);
    }
}
