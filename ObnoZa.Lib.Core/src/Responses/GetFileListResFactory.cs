/*
 * Collects a directory listing from a run of file-info sub-replies ended by an OK reply, and
 * raises it as one GetFileListResponse. A file-info entry whose type is File goes into the file
 * map with its size, and any other entry's name goes into the directory list. The OK handler sets
 * Completed and builds the response from those collections.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetFileListResFactory : CompositeAtResponseFactory<GetFileListResponse>
{
    public override string Identifier => "CompositeFL";
    private readonly ReceiveFileInfoResFactory _fileInfoResFactory = new();
    private readonly OkResFactory _okResponseFactory = new();
    /// <summary>
    /// Keyed by name, so a second entry with the same file name makes Add throw.
    /// </summary>
    private readonly Dictionary<string, long> _files = new();
    private readonly List<string> _directories = new();

    public GetFileListResFactory()
    {
        _fileInfoResFactory.ResponseReceived += FileInfoResponseReceived;
        _okResponseFactory.ResponseReceived += OkResponseReceived;
    }

    public override void ProcessResponse(string[] parameters)
    {
        if (!Completed) throw new InvalidOperationException(
            "CompositeResponse has not completed before being processed.");

        // Detached so a later OK cannot trigger a second response from this instance.
        _fileInfoResFactory.ResponseReceived -= FileInfoResponseReceived;
        _okResponseFactory.ResponseReceived -= OkResponseReceived;

        var response = new GetFileListResponse(_files, _directories);

        OnResponseReceived(response);
    }

    public override bool ExpectingResponse(string identifier)
    {
        // Until completion every identifier is claimed; after it only file-info and OK identifiers
        // are, and the handler guard then ignores file-info ones.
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

    private void FileInfoResponseReceived(ReceiveFileInfoResponse response)
    {
        if (Completed) return; // Safeguard against duplicate FileInfo responses.

        if (response.FileType == FileType.File)
        {
            _files.Add(response.FileName, response.FileSize);
        }
        else _directories.Add(response.FileName);
    }

    private void OkResponseReceived(OkResponse response)
    {
        Completed = true;
        ProcessResponse([]);
    }
}
