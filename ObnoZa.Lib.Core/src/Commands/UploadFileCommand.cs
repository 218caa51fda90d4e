/*
 * Copies a stream into a new or overwritten file on a managed device's drive in 1024-byte chunks.
 * It raises Progress after each chunk with the fraction of the source read so far.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Devices;
using ObnoZa.Lib.Core.Devices;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Commands;

public class UploadFileCommand : ICommand
{
    private readonly string _fileName;
    private readonly Stream _data;

    public UploadFileCommand(string fileName, Stream data)
    {
        _fileName = fileName;
        _data = data;
    }

    public event EventHandler<FileUploadProgress>? Progress;

    public async Task Execute(IObnoZaDevice device)
    {
        if (device is not ManagedObnoZaDevice managedDevice)
            throw new InvalidOperationException("Cannot execute filesystem commands on an unmanaged device.");

        var destinationPath = Path.Combine(await managedDevice.DriveName, _fileName);
        using var destinationStream = File.Open(destinationPath, FileMode.Create, FileAccess.Write);
        
        var buffer = new byte[1024];
        int len;
        // Progress divides the source position by its length and rounds to three decimals. A
        // 2500-byte stream gives 0.41, then 0.819, then 1.0, and an empty stream raises no event.
        while ((len = await _data.ReadAsync(buffer, 0, buffer.Length)) > 0)
        {
            await destinationStream.WriteAsync(buffer, 0, len);
            Progress?.Invoke(this,
                new FileUploadProgress(_fileName, Math.Round((double)_data.Position / _data.Length, 3)));
        }
    }
}
