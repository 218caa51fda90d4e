// Stand-in for the ObnoZa USB LED device (its serial port and its mass-storage drive), for tests
// and tries on a machine without the device.
// It opens a pseudo-terminal, prints the slave path as its first stdout line, and answers the app
// on the master side until stopped. stubs/plug-in-device.sh shows the slave as /dev/ttyUSB0.
// Usage: ObnoZaDeviceStandIn --drive <folder> [--name obnoza-standin] [--firmware 0.9.0]
//        [--manufacturer ObnoZa] [--id 0001] [--trace (RX/TX lines to stderr)]
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using ObnoZaDeviceStandIn;
using static Native;

var options = new Dictionary<string, string>
{
    ["--name"] = "obnoza-standin", ["--firmware"] = "0.9.0", ["--manufacturer"] = "ObnoZa", ["--id"] = "0001",
};
var trace = false;
for (var i = 0; i < args.Length; i++)
    if (args[i] == "--trace") trace = true;
    else if ((args[i] == "--drive" || options.ContainsKey(args[i])) && i + 1 < args.Length) options[args[i]] = args[++i];
    else return Fail($"bad argument: {args[i]}");
var (drive, name, firmware) = (options.GetValueOrDefault("--drive"), options["--name"], options["--firmware"]);
if (drive == null || !Directory.Exists(drive)) return Fail("--drive <existing folder> is required");
if (!name.StartsWith("obnoza-") || name.Contains(',')) return Fail("--name must start with obnoza-");
if (!Regex.IsMatch(firmware, @"^\d+\.\d+\.\d+$")) return Fail("--firmware must be major.minor.patch");

// Raw mode on the slave: no echo, no line editing, no "\n" to "\r\n" translation.
var termios = new byte[256];
if (openpty(out var master, out var slave, 0, 0, 0) != 0 || tcgetattr(slave, termios) != 0) return Fail($"openpty: errno {Marshal.GetLastPInvokeError()}");
cfmakeraw(termios);
if (tcsetattr(slave, 0, termios) != 0) return Fail($"tcsetattr: errno {Marshal.GetLastPInvokeError()}");
// The slave fd stays open for the whole run: with no slave open, the master reads fail (EIO)
// whenever the app has closed the port.
var slavePath = Marshal.PtrToStringAnsi(ttyname(slave));

var device = new Device(drive, name, firmware, options["--manufacturer"], options["--id"], line =>
{
    if (trace) Console.Error.WriteLine($"TX {line}");
    var bytes = Encoding.UTF8.GetBytes(line + "\r\n"); // one write per line: replies never interleave
    for (nint done = 0, n; done < bytes.Length; done += Math.Max(n, 0))
        if ((n = write(master, bytes[(int)done..], bytes.Length - done)) < 0 && Marshal.GetLastPInvokeError() != EINTR)
            throw new IOException($"write: errno {Marshal.GetLastPInvokeError()}");
});
device.WriteReadme();
Console.WriteLine(slavePath);
Console.Out.Flush();

var buffer = new byte[4096];
while (true)
{
    var count = read(master, buffer, buffer.Length);
    if (count > 0 && trace) Console.Error.WriteLine($"RX {Encoding.UTF8.GetString(buffer, 0, (int)count).ReplaceLineEndings("|")}");
    if (count > 0) device.Feed(buffer.AsSpan(0, (int)count));
    else if (count == 0 || Marshal.GetLastPInvokeError() != EINTR) return Fail($"read: errno {Marshal.GetLastPInvokeError()}");
}

static int Fail(string message)
{
    Console.Error.WriteLine($"ObnoZaDeviceStandIn: {message}");
    return 2;
}

static class Native
{
    public const int EINTR = 4;

    [DllImport("libc", SetLastError = true)] public static extern int openpty(out int master, out int slave, nint name, nint termios, nint winsize);
    [DllImport("libc", SetLastError = true)] public static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc")] public static extern void cfmakeraw(byte[] termios);
    [DllImport("libc", SetLastError = true)] public static extern int tcsetattr(int fd, int optionalActions, byte[] termios);
    [DllImport("libc")] public static extern nint ttyname(int fd);
    [DllImport("libc", SetLastError = true)] public static extern nint read(int fd, byte[] buffer, nint count);
    [DllImport("libc", SetLastError = true)] public static extern nint write(int fd, byte[] buffer, nint count);
}
