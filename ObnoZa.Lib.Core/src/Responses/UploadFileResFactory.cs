/*
 * Tracks an upload exchange whose continue replies go to a supplied ContinueResFactory and whose
 * OK reply finishes it, raising an empty UploadFileResponse.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class UploadFileResFactory : CompositeAtResponseFactory<UploadFileResponse>
{
    /// <summary>
    /// Supplied by the caller; this class attaches no handler to it and only forwards continue
    /// sub-replies to it.
    /// </summary>
    private readonly ContinueResFactory _continueResFactory;
    public override string Identifier => "CompositeUF";
    private readonly OkResFactory _okResFactory = new();

    public UploadFileResFactory(ContinueResFactory continueResFactory)
    {
        _continueResFactory = continueResFactory;
        _okResFactory.ResponseReceived += OkResponseReceived;
    }

    public override void ProcessResponse(string[] parameters)
    {
        if (!Completed) throw new InvalidOperationException(
            "CompositeResponse has not completed before being processed.");

        // Only the OK handler was attached here, so only it is detached, which keeps a later OK
        // from raising another response.
        _okResFactory.ResponseReceived -= OkResponseReceived;

        var response = new UploadFileResponse();

        OnResponseReceived(response);
    }

    public override bool ExpectingResponse(string identifier)
    {
        // Any identifier counts as expected before the OK; after it, only continue and OK
        // identifiers do.
        if (Completed && !_continueResFactory.MatchesIdentifier(identifier))
            return _okResFactory.MatchesIdentifier(identifier);

        return true;
    }

    public override void ProcessSubResponse(string identifier, string[] parameters)
    {
        if (_continueResFactory.MatchesIdentifier(identifier))
        {
            _continueResFactory.ProcessResponse(parameters);
        }
        else if (_okResFactory.MatchesIdentifier(identifier))
        {
            _okResFactory.ProcessResponse(parameters);
        }
    }

    private void OkResponseReceived(OkResponse response)
    {
        Completed = true;
        ProcessResponse([]);
    }
}
