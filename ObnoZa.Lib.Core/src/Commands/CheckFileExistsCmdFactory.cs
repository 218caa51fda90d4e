/*
 * Creates commands that check whether a named file exists on the device's drive. The one
 * CheckFileExistsResFactory made here goes to every command and is also returned to the caller, so
 * each command's answer lands in the factory the caller reads.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class CheckFileExistsCmdFactory : AnswerableCommandFactory
{
    private readonly CheckFileExistsResFactory _responseFactory;

    public CheckFileExistsCmdFactory(string fileName)
    {
        FileName = fileName;
        _responseFactory = new CheckFileExistsResFactory();
    }

    public override string Identifier => "FileSystem-CheckFileExists";

    private string FileName { get; }

    public override ICommand CreateCommand() => new CheckFileExistsCommand(FileName, _responseFactory);

    public override IResponseFactory<IResponse> CreateResponseFactory() => _responseFactory;
}
