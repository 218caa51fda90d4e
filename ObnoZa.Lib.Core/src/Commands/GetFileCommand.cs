/*
 * Reads a whole file from a managed device's drive into a MemoryStream and hands that stream to
 * the shared GetFileResFactory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Devices;
using ObnoZa.Lib.Core.Devices;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetFileCommand : ICommand
{
    private readonly string _fileName;
    private readonly GetFileResFactory _responseFactory;

    public GetFileCommand(string fileName, GetFileResFactory responseFactory)
    {
        _fileName = fileName;
        _responseFactory = responseFactory;
    }

    public async Task Execute(IObnoZaDevice device)
    {
        if (device is not ManagedObnoZaDevice managedDevice)
            throw new InvalidOperationException("Cannot execute filesystem commands on an unmanaged device.");
        
        var filePath = Path.Combine(await managedDevice.DriveName, _fileName);
        
        var stream = new MemoryStream();
        // FileMode.Open makes a missing file throw instead of creating one, so no answer is posted
        // in that case.
        using var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read);
        await fileStream.CopyToAsync(stream);
        // The copy leaves the position at the end, so rewinding to 0 lets the response factory
        // read the contents from the start.
        stream.Seek(0, SeekOrigin.Begin);
        
        _responseFactory.ProcessResponse(stream);
    }
}
