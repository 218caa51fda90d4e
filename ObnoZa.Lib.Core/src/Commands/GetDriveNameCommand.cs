/*
 * Finds which host drive belongs to the device by scanning each ready drive for a root readme.txt
 * whose text contains the local host string. It posts each matching root path to the shared
 * GetDriveNameResFactory.
 */
using System.Text.RegularExpressions;
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Devices;
using ObnoZa.Lib.Core.Responses;

namespace ObnoZa.Lib.Core.Commands;

public class GetDriveNameCommand : ICommand
{
    private readonly string _localhost;
    private readonly GetDriveNameResFactory _responseFactory;

    public GetDriveNameCommand(string localhost, GetDriveNameResFactory responseFactory)
    {
        _localhost = localhost;
        _responseFactory = responseFactory;
    }

    public async Task Execute(IObnoZaDevice device)
    {
        var drives = DriveInfo.GetDrives();
        foreach (var drive in drives)
        {
            // Drives that are not ready are skipped before any file on them is touched.
            if (!drive.IsReady) continue;
            var readmePath = Path.Combine(drive.RootDirectory.FullName, "readme.txt");
            if (!File.Exists(readmePath)) continue;

            using var streamReader = File.OpenText(readmePath);
            var contents = await streamReader.ReadToEndAsync();
            
            // A match is the whole address in the readme text, not the start of a longer one.
            if (!Regex.IsMatch(contents, $@"\b{Regex.Escape(_localhost)}\b")) continue;

            // The loop does not stop at a match. If two drives' readmes both mention the host,
            // each posts its root path; if none do, nothing is posted.
            _responseFactory.ProcessResponse(drive.RootDirectory.FullName);
        }
    }
}
