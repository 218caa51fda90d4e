/*
 * Assembles one DeleteFileResponse from two sub-replies: a file-info reply giving the name and
 * size, then an OK reply ending the exchange. Sub-replies are routed by identifier to two inner
 * factories whose events update this instance, and the OK handler marks it complete and raises the
 * combined response.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class DeleteFileResFactory : CompositeAtResponseFactory<DeleteFileResponse>
{
    /// <summary>
    /// Both stay null until the file-info reply arrives; ProcessResponse throws if either is still
    /// null, so an OK without a preceding file-info fails.
    /// </summary>
    private string? _fileName;
    private long? _fileSize;
    public override string Identifier => "CompositeDF";
    private readonly DeleteFileInfoResFactory _fileInfoResFactory = new();
    private readonly OkResFactory _okResponseFactory = new();


    public DeleteFileResFactory()
    {
        _fileInfoResFactory.ResponseReceived += FileInfoResponseReceived;
        _okResponseFactory.ResponseReceived += OkResponseReceived;
    }

    public override void ProcessResponse(string[] parameters)
    {
        if (!Completed) throw new InvalidOperationException(
            "CompositeResponse has not completed before being processed.");
        if (_fileName == null) throw new InvalidOperationException(
            "_fileName cannot be null when processing response.");
        if (_fileSize == null) throw new InvalidOperationException(
            "_fileSize cannot be null when processing response.");

        // Detaching here stops a later OK from raising a second response from this instance.
        _fileInfoResFactory.ResponseReceived -= FileInfoResponseReceived;
        _okResponseFactory.ResponseReceived -= OkResponseReceived;

        var response = new DeleteFileResponse(_fileName, _fileSize.Value);

        OnResponseReceived(response);
    }

    public override bool ExpectingResponse(string identifier)
    {
        // Before completion any identifier is accepted; afterwards only file-info or OK
        // identifiers are.
        if (Completed && !_fileInfoResFactory.MatchesIdentifier(identifier))
            return _okResponseFactory.MatchesIdentifier(identifier);

        return true;
    }

    public override void ProcessSubResponse(string identifier, string[] parameters)
    {
        if (_fileInfoResFactory.MatchesIdentifier(identifier))
        {
            _fileInfoResFactory.ProcessResponse(parameters);
        }
        else if (_okResponseFactory.MatchesIdentifier(identifier))
        {
            _okResponseFactory.ProcessResponse(parameters);
        }
    }

    private void FileInfoResponseReceived(DeleteFileInfoResponse response)
    {
        if (Completed) return; // Safeguard against duplicate FileInfo responses.

        _fileName = response.FileName;
        _fileSize = response.FileSize;
    }

    private void OkResponseReceived(OkResponse response)
    {
        Completed = true;
        ProcessResponse([]);
    }
}
