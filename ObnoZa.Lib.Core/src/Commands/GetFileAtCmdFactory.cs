/*
 * Builds the "GF" AT command with the file name as its single parameter. Asking this factory for a
 * response factory throws NotSupportedException.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetFileAtCmdFactory : AnswerableAtCommandFactory
{
    public GetFileAtCmdFactory(string fileName) => FileName = fileName;

    public override string Identifier => "GF";

    private string FileName { get; }

    public override ICommand CreateCommand() => AtCommand.Prepare(Identifier, new [] { FileName });

    public override IResponseFactory<IResponse> CreateResponseFactory() => throw new NotSupportedException();
}
