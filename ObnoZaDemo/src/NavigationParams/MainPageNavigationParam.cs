using ObnoZa.Lib.Core.Devices;

namespace ObnoZaDemo.NavigationParams;

/// <summary>
/// The connected device handed to the main page.
/// </summary>
public class MainPageNavigationParam(ManagedObnoZaDevice device)
{
    public ManagedObnoZaDevice Device => device;
}
