using ObnoZa.Lib.Core.Devices;

namespace ObnoZa.Tests;

/// <summary>
/// The device stand-in that stubs/plug-in-device.sh plugs in for the test run.
/// </summary>
public static class TestDevice
{
    public const string Port = "/dev/ttyUSB0";
    public const string Drive = "/media/OBNOZA";

    public static ManagedObnoZaDevice Open()
    {
        var device = new ManagedObnoZaDevice();
        Assert.True(device.Initialize(Port));
        Assert.True(device.Open());
        return device;
    }
}
