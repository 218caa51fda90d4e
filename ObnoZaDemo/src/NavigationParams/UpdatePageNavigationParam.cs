using ObnoZa.Lib.Core.Devices;

namespace ObnoZaDemo.NavigationParams;

/// <summary>
/// The device handed to the update page.
/// </summary>
public class UpdatePageNavigationParam(ManagedObnoZaDevice device)
{
    public ManagedObnoZaDevice Device => device;
}
