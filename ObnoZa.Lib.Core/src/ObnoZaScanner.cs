/*
 * Finds serial ports with a responding ObnoZa device by probing every port name the system
 * reports, all ports in parallel. Each probe initializes and opens a DiscoverableObnoZaDevice on
 * its port, asks MatchesObnoZa whether the device answers, and closes the device afterwards. Probe
 * results line up by index with the port array, so the names that matched can be picked out and
 * returned sorted.
 */
using System.Diagnostics;
using System.IO.Ports;
using ObnoZa.Lib.Core.Devices;


namespace ObnoZa.Lib.Core;

public class ObnoZaScanner {

    /// <summary>
    /// Gives the whole scan one second before the shared token is cancelled.
    /// </summary>
    public static async Task<List<string>> GetDevices() {

        using CancellationTokenSource cts = new (1000);
        return await GetDevices(cts.Token);
    }

    public static async Task<List<string>> GetDevices(CancellationToken cancellationToken)
    {
        Trace.WriteLine("GetDevices");

        string[] ports = SerialPort.GetPortNames();

        List<Task<bool>> tasks = ports.Select(port => 
            Task.Run(() => ScanPort(port, cancellationToken), cancellationToken)).ToList();


        await Task.WhenAll(tasks);


        List<bool> results = tasks.Select(t => t.Result).ToList();


        return ports
            .Where((_, index) => results[index])
            .OrderBy(s => s)
            .ToList();
    }

    private static async Task<bool> ScanPort(string port, CancellationToken cancellationToken)
    {
        Trace.WriteLine("   ScanPort " + port);
        var device = new DiscoverableObnoZaDevice();

        if (!device.Initialize(port) || !device.Open())
        {
            Trace.WriteLine("   Failed to initialize " + port);
            device.Close();
            return false;
        }
        try
        {

            cancellationToken.ThrowIfCancellationRequested();

            return await device.MatchesObnoZa(cancellationToken);
        }
        catch (Exception)
        {
            return false;
        }
        finally
        {
            device.Close();
        }
    }
}
