/*
 * Builds an upload as one composite AT command made of two steps. First comes a "UF" announcement
 * with the file name and the stream's byte count, then the transfer of the stream's data.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class UploadFileAtCmdFactory : AnswerableAtCommandFactory
{
    private readonly ContinueResFactory _continueResFactory;
    
    public UploadFileAtCmdFactory(string fileName, MemoryStream data)
    {
        FileName = fileName;
        Data = data;
        // This one ContinueResFactory is given both to the announcement step and to the
        // UploadFileResFactory handed back, so both hold the same instance for the announcement's
        // reply.
        _continueResFactory = new ContinueResFactory();
    }

    public override string Identifier => "CompositeUF";

    private string FileName { get; }
    
    private MemoryStream Data { get; }

    public override ICommand CreateCommand()
    {
        var compositeCommands = new List<ICommandFactory>
        {
            new InitFileUploadCmdFactory(_continueResFactory, FileName, Data.Length),
            new SendFileDataCmdFactory(Data)
        };

        return new CompositeAtCommand(compositeCommands);
    }

    public override IResponseFactory<IResponse> CreateResponseFactory() => new UploadFileResFactory(_continueResFactory);
}
