namespace ObnoZaDemo.Utils;

/// <summary>
/// The vendor's web API: its base address is one setting, the environment variable
/// OBNOZA_VENDOR_API.
/// </summary>
public static class VendorApi
{
    public static string BaseAddress =>
        Environment.GetEnvironmentVariable("OBNOZA_VENDOR_API") ?? "https://api.vendor.example";
}
