/*
 * Creates commands that read a named file from the device's drive into memory. The one
 * GetFileResFactory made here goes to every command and is also returned to the caller, so the
 * read contents reach the factory the caller holds.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetFileCmdFactory : AnswerableCommandFactory
{
    private readonly GetFileResFactory _responseFactory;
    
    public GetFileCmdFactory(string fileName) 
    {
        FileName = fileName;
        _responseFactory = new GetFileResFactory();
    }

    public override string Identifier => "FileSystem-GetFile";

    private string FileName { get; }

    public override ICommand CreateCommand() => new GetFileCommand(FileName, _responseFactory);

    public override IResponseFactory<IResponse> CreateResponseFactory() => _responseFactory;
}
