// A short tour of the ObnoZa library: open the device, print what it tells about itself and its
// drive, set a solid colour and read it back.
// Usage: ObnoZaExample [port] <led-bits 0-255> <RRGGBB>
//   port defaults to the first ObnoZa device ObnoZaScanner finds; e.g. ObnoZaExample /dev/ttyUSB0 3 FF0000
using System.Text.RegularExpressions;
using Microsoft.Maui.Graphics;
using ObnoZa.Lib.Core;
using ObnoZa.Lib.Core.Devices;
using ObnoZa.Lib.Core.Utils;

if (args.Length is < 2 or > 3 || !byte.TryParse(args[^2], out var bits) || !Regex.IsMatch(args[^1], "^[0-9A-Fa-f]{6}$"))
{
    Console.Error.WriteLine("usage: ObnoZaExample [port] <led-bits 0-255> <RRGGBB>   e.g. ObnoZaExample /dev/ttyUSB0 3 FF0000");
    return 2;
}

var port = args.Length == 3 ? args[0] : (await ObnoZaScanner.GetDevices()).FirstOrDefault();
if (port is null)
{
    Console.Error.WriteLine("No ObnoZa device found.");
    return 1;
}

using var device = new ManagedObnoZaDevice();
if (!device.Initialize(port) || !device.Open())
{
    Console.Error.WriteLine($"Cannot open {port}.");
    return 1;
}

Console.WriteLine($"Port:         {port}");
Console.WriteLine($"Name:         {await device.Name}");
Console.WriteLine($"Manufacturer: {await device.Manufacturer}");
Console.WriteLine($"Id:           {await device.Id}");
Console.WriteLine($"Firmware:     {await device.FirmwareVersion}");
Console.WriteLine($"Free space:   {await device.GetFreeStorageSpace()} of {await device.GetTotalStorageSpace()} bytes");
foreach (var (name, size) in await device.GetFileList())
    Console.WriteLine($"File:         {name} ({size} bytes)");

await device.SetSolidColor(new SolidColor(bits, Color.FromArgb("#" + args[^1])));
var color = await device.GetSolidColor();
Console.WriteLine($"Solid colour: {color.LedBits} {color.Color.ToHex()[1..]}");
return 0;
