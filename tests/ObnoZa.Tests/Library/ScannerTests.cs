/*
 * Covers finding and connecting to the device on TestDevice.Port. It checks the scanner's port
 * list, the probe that confirms a device, connection-state events on open and unplug, cancellation
 * of queued commands on dispose, and a port that does not exist.
 */
using ObnoZa.Lib.Core;
using ObnoZa.Lib.Core.Devices;

namespace ObnoZa.Tests.Library;

public class ScannerTests
{
    [Fact]
    public async Task ScannerFindsTheDeviceAndItReportsItsName()
    {
        Assert.Equal([TestDevice.Port], await ObnoZaScanner.GetDevices());

        using var device = new DiscoverableObnoZaDevice();
        Assert.True(device.Initialize(TestDevice.Port) && device.Open());
        // The token cancels after 3000 ms, so a probe that gets no answer fails instead of
        // hanging.
        Assert.True(await device.MatchesObnoZa(new CancellationTokenSource(3000).Token));
        Assert.Equal("obnoza-standin", device.Name);
    }

    [Fact]
    public async Task OpenReportsConnectedAndUnplugReportsDisconnectedAndDisposes()
    {
        using var device = new WatchedDevice();
        var states = new List<bool>();
        device.ConnectionStateChanged += (_, connected) => states.Add(connected);
        Assert.True(device.Initialize(TestDevice.Port) && device.Open());
        Assert.Equal([true], states);

        // Closing the port underneath the device acts as an unplug, and the device must report
        // false and dispose itself.
        device.SerialPort!.Close();
        await device.Disposal.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal([true, false], states);
    }

    [Fact]
    public async Task CommandsStillQueuedWhenTheDeviceIsDisposedAreCancelled()
    {
        var device = TestDevice.Open();
        var names = Enumerable.Range(0, 3).Select(_ => device.GetName()).ToList();
        // The three GetName calls are still queued when the device is disposed, and the last one
        // must end in a cancellation.
        device.Dispose();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => names[^1].WaitAsync(TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public void PortThatDoesNotExistDoesNotOpen()
    {
        using var device = new ManagedObnoZaDevice();
        var states = new List<bool>();
        device.ConnectionStateChanged += (_, connected) => states.Add(connected);
        // Initialize accepts the name alone, and only Open touches the port; when Open fails, no
        // state event is raised.
        Assert.True(device.Initialize("/dev/ttyUSB9"));
        Assert.False(device.Open());
        Assert.Empty(states);
    }

    private sealed class WatchedDevice : ManagedObnoZaDevice
    {
        public readonly TaskCompletionSource Disposal = new();

        /// <summary>
        /// Disposal is completed after base disposal has run, so the test can await it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Disposal.TrySetResult();
        }
    }
}
