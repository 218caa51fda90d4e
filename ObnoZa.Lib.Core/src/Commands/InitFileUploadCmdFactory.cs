/*
 * Builds the "UF" AT command that announces an upload, sending the file name and size as
 * parameters. It reads the reply with a ContinueResFactory supplied by the caller.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class InitFileUploadCmdFactory : AnswerableAtCommandFactory
{
    public InitFileUploadCmdFactory(ContinueResFactory resFactory, string fileName, long fileSize)
    {
        ResFactory = resFactory;
        FileName = fileName;
        FileSize = fileSize;
    }

    public override string Identifier => "UF";

    private ContinueResFactory ResFactory { get; }
    
    private string FileName { get; }
    
    private long FileSize { get; }

    /// <summary>
    /// The size is sent as decimal text, so a 2048-byte file named pic.jpg gives the parameters
    /// "pic.jpg" and "2048".
    /// </summary>
    public override ICommand CreateCommand() => AtCommand.Prepare(Identifier, new[] { FileName, Convert.ToString(FileSize)! });

    public override IResponseFactory<IResponse> CreateResponseFactory() => ResFactory;
}
