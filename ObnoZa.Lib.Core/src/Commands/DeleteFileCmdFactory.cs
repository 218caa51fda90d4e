/*
 * Creates a new DeleteFileCommand on each call for the file name given at construction, under the
 * "FileSystem-DeleteFile" identifier.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;

namespace ObnoZa.Lib.Core.Commands;

public class DeleteFileCmdFactory : CommandFactory
{
    public DeleteFileCmdFactory(string fileName) => FileName = fileName;

    public override string Identifier => "FileSystem-DeleteFile";

    private string FileName { get; }

    public override ICommand CreateCommand() => new DeleteFileCommand(FileName);
}
