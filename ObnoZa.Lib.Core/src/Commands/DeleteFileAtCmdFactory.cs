/*
 * Builds the "DF" AT command with the file name given at construction as its single parameter, and
 * reads the device's reply with a new DeleteFileResFactory on each call.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class DeleteFileAtCmdFactory : AnswerableAtCommandFactory
{
    public DeleteFileAtCmdFactory(string fileName) => FileName = fileName;

    public override string Identifier => "DF";

    private string FileName { get; }

    public override ICommand CreateCommand() => AtCommand.Prepare(Identifier, new[] { FileName });

    public override IResponseFactory<IResponse> CreateResponseFactory() => new DeleteFileResFactory();
}
