/*
 * Checks on the host file system whether a file exists on a managed device's drive, and hands the
 * true or false result to the shared response factory.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Devices;
using ObnoZa.Lib.Core.Devices;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class CheckFileExistsCommand : ICommand
{
    private readonly string _fileName;
    private readonly CheckFileExistsResFactory _responseFactory;

    public CheckFileExistsCommand(string fileName, CheckFileExistsResFactory responseFactory)
    {
        _fileName = fileName;
        _responseFactory = responseFactory;
    }

    public async Task Execute(IObnoZaDevice device)
    {
        // The drive name is read only from a ManagedObnoZaDevice, so any other device throws
        // before a path is built.
        if (device is not ManagedObnoZaDevice managedDevice)
            throw new InvalidOperationException("Cannot execute filesystem commands on an unmanaged device.");
        
        var filePath = Path.Combine(await managedDevice.DriveName, _fileName);

        var exists = File.Exists(filePath);
        _responseFactory.ProcessResponse(exists);
    }
}
