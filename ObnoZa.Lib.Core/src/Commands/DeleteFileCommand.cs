/*
 * Deletes a file from a managed device's drive through the host file system.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Devices;
using ObnoZa.Lib.Core.Devices;

namespace ObnoZa.Lib.Core.Commands;

public class DeleteFileCommand : ICommand
{
    private readonly string _fileName;

    public DeleteFileCommand(string fileName) => _fileName = fileName;

    public async Task Execute(IObnoZaDevice device)
    {
        // The drive name is read only from a ManagedObnoZaDevice, so any other device throws an
        // exception.
        if (device is not ManagedObnoZaDevice managedDevice)
            throw new InvalidOperationException("Cannot execute filesystem commands on an unmanaged device.");
        
        var filePath = Path.Combine(await managedDevice.DriveName, _fileName);
        // A file that is already absent makes the command return quietly instead of failing.
        if (!File.Exists(filePath))
            return;

        File.Delete(filePath);
    }
}
