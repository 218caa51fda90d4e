/*
 * Builds the "SP" AT command with the picture's file name as its single parameter, preparing a new
 * command on each call, and reads the reply with an OkResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class ShowPictureCmdFactory : AnswerableAtCommandFactory 
{
    public ShowPictureCmdFactory(string fileName) => FileName = fileName;

    public override string Identifier => "SP";

    private string FileName { get; }

    public override ICommand CreateCommand() => AtCommand.Prepare(Identifier, new []{ FileName});

    public override IResponseFactory<IResponse> CreateResponseFactory() => new OkResFactory();
}
