/*
 * Creates upload commands that write a stream to the device's drive, and relays each command's
 * progress reports through this factory's own Progress event.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Commands;

public class UploadFileCmdFactory : CommandFactory
{
    public UploadFileCmdFactory(string fileName, Stream data)
    {
        FileName = fileName;
        Data = data;
    }

    public override string Identifier => "FileSystem-UploadFile";

    private string FileName { get; }
    
    private Stream Data { get; }

    public event EventHandler<FileUploadProgress>? Progress;
    
    public override ICommand CreateCommand()
    {
        var command = new UploadFileCommand(FileName, Data);
        command.Progress += OnProgressUpdate;
        return command;
    }

    private void OnProgressUpdate(object? sender, FileUploadProgress e)
    {
        Progress?.Invoke(sender, e);
        
        // The command rounds progress to three decimals, so its final chunk reports exactly 1.0.
        // At that point the handler detaches itself from the command that sent the report.
        if (Math.Abs(e.Progress - 1.0) < 0.0005d)
        {
            ((UploadFileCommand)sender!).Progress -= OnProgressUpdate;
        }
    }
}
