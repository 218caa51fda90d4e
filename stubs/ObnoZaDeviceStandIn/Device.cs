// Stand-in for the ObnoZa USB LED device (its serial port and its mass-storage drive), for tests
// and tries on a machine without the device.
// Its side of the AT protocol (DESIGN.md): the app's bytes go in through Feed, reply lines (with
// no "\r\n") go out through send. Answers come from what it was told or what is on the drive.
using System.Text;
using System.Text.RegularExpressions;

namespace ObnoZaDeviceStandIn;

public sealed class Device(string drive, string name, string firmware, string manufacturer, string id, Action<string> send)
{
    static readonly byte[] UploadPrefix = "AT+UF="u8.ToArray();
    static readonly string[] Error = ["ERROR"], Ok = ["OK"];

    readonly string drive = Path.TrimEndingDirectorySeparator(Path.GetFullPath(drive));
    readonly List<byte> pending = [];
    readonly Dictionary<string, int> flags = new() { ["SAD"] = 1, ["AWFS"] = 0, ["UMSA"] = 1, ["AASS"] = 1 };
    string color = "255,FFFFFF", wifi = ",";
    int brightness = 100, patternCount;
    List<string> pattern = [];
    List<string>? incomingPattern;
    (string Path, int Size)? upload;

    public string LocalAddress => name + ".local";

    public void WriteReadme() => File.WriteAllText(Path.Combine(drive, "readme.txt"), LocalAddress);

    public void Feed(ReadOnlySpan<byte> data)
    {
        pending.AddRange(data);
        while (TakeOne()) { }
    }

    bool TakeOne()
    {
        if (upload is { } u && IsUploadData())
        {
            // The data line: "AT+UF=", Size bytes (which may hold newlines), "\n".
            var end = UploadPrefix.Length + u.Size;
            var newline = pending.Count > end ? pending.IndexOf((byte)'\n', end) : -1;
            if (newline >= 0) FinishUpload(u.Path, u.Size, newline + 1);
            return newline >= 0;
        }
        upload = null;
        var index = pending.IndexOf((byte)'\n');
        if (index < 0) return false;
        var line = Encoding.UTF8.GetString([.. pending[..index]]);
        pending.RemoveRange(0, index + 1);
        Handle(line.EndsWith('\r') ? line[..^1] : line);
        return true;
    }

    bool IsUploadData() => pending.Take(UploadPrefix.Length).SequenceEqual(UploadPrefix.Take(pending.Count));

    void Handle(string line)
    {
        if (line.Length == 0) return;
        if (incomingPattern != null && line.StartsWith("+CP:"))
        {
            if (!Regex.IsMatch(line, @"^\+CP:\d{1,3},[0-9A-Fa-f]{6},\d+,\d+$")) { incomingPattern = null; send("ERROR"); return; }
            incomingPattern.Add(line[4..]);
            if (incomingPattern.Count == patternCount) { (pattern, incomingPattern) = (incomingPattern, null); send("OK"); }
            return;
        }
        incomingPattern = null; // any other line ends a pattern upload
        var body = line.StartsWith("AT+") ? line[3..] : "";
        var at = body.IndexOf('=');
        var (command, op, arg) = at >= 0 ? (body[..at], "=", body[(at + 1)..])
            : body.EndsWith('?') ? (body[..^1], "?", "") : (body, "", "");
        string[] replies;
        try { replies = body.Length == 0 ? Error : Answer(command, op, arg); }
        catch (IOException) { replies = Error; }
        foreach (var reply in replies) send(reply);
        if (command == "AFSS" && op == "") UpdateFirmware();
    }

    string[] Answer(string command, string op, string arg) => (command, op) switch
    {
        ("GDN", "") => [$"+DN:{name}"],
        ("GMN", "") => [$"+MN:{manufacturer}"],
        ("GID", "") => [$"+ID:{id}"],
        ("GFV", "") => [$"+FV:{firmware}"],
        ("GLHA", "") => [$"+LHA:{LocalAddress}"],
        ("GFSS", "") => [$"+FSS:{new DriveInfo(drive).AvailableFreeSpace}"],
        ("GTSS", "") => [$"+TSS:{new DriveInfo(drive).TotalSize}"],
        ("SC", "=") => Regex.IsMatch(arg, @"^\d{1,3},[0-9A-Fa-f]{6}$") ? Done(() => color = arg.ToUpperInvariant()) : Error,
        ("SC", "?") => [$"+SC:{color}"],
        ("CP", "=") => int.TryParse(arg, out var n) && n >= 0 ? StartPattern(n) : Error,
        ("CP", "?") => [.. pattern.Select(p => "+CP:" + p), "OK"],
        ("PP", "=") => Regex.IsMatch(arg, @"^1,\d+$") ? Ok : Error,
        ("DB", "=") => int.TryParse(arg, out var b) && b is >= 0 and <= 100 ? Done(() => brightness = b) : Error,
        ("DB", "?") => [$"+DB:{brightness}"],
        ("SAD" or "AWFS" or "UMSA" or "AASS", "=") => arg is "0" or "1" ? Done(() => flags[command] = arg[0] - '0') : Error,
        ("SAD" or "AWFS" or "UMSA", "?") => [$"+{command}:{flags[command]}"],
        ("WC", "=") => arg.Contains(',') ? Done(() => wifi = arg) : Error,
        ("WC", "?") => [$"+WC:{wifi}"],
        ("SP", "=") => IsPicture(arg) && File.Exists(OnDrive(arg)) ? Ok : Error,
        ("GPL", "") => [.. Entries().OfType<FileInfo>().Where(f => IsPicture(f.Name)).Select(f => $"+PL:{f.Name},{f.Length}"), "OK"],
        ("GFL", "") => [.. Entries().Select(e => e is FileInfo f ? $"+FL:{f.Name},file,{f.Length}" : $"+FL:{e.Name},dir,0"), "OK"],
        ("DF", "=") when OnDrive(arg) is { } path && new FileInfo(path) is { Exists: true } file =>
            Done(file.Delete, $"+DF:{arg},{file.Length}"),
        ("UF", "=") => StartUpload(arg),
        ("FD", "") => Done(() => Entries().Where(e => e.Name != "readme.txt").ToList()
            .ForEach(e => { if (e is DirectoryInfo d) d.Delete(true); else e.Delete(); })),
        ("RST" or "AFSS", "") => Ok,
        _ => Error,
    };

    static string[] Done(Action action, params string[] before) { action(); return [.. before, "OK"]; }

    static bool IsPicture(string file) => Regex.IsMatch(file, @"\.(png|jpe?g|bmp|gif)$", RegexOptions.IgnoreCase);

    string[] StartPattern(int count)
    {
        if (count > 0) (incomingPattern, patternCount) = ([], count); else pattern = [];
        return count > 0 ? [">"] : [">", "OK"];
    }

    /// <summary>The full path of a file name from the app, or null when that is not inside the drive.</summary>
    string? OnDrive(string file) =>
        Path.GetFullPath(Path.Combine(drive, file)) is var path && path.StartsWith(drive + "/") ? path : null;

    IEnumerable<FileSystemInfo> Entries() =>
        new DirectoryInfo(drive).EnumerateFileSystemInfos().OrderBy(e => e.Name, StringComparer.Ordinal);

    string[] StartUpload(string arg)
    {
        var comma = arg.LastIndexOf(',');
        if (comma < 0 || OnDrive(arg[..comma]) is not { } path || !int.TryParse(arg[(comma + 1)..], out var size) || size < 0)
            return Error;
        upload = (path, size);
        return [">"];
    }

    void FinishUpload(string path, int size, int consumed)
    {
        var content = pending.GetRange(UploadPrefix.Length, size).ToArray();
        pending.RemoveRange(0, consumed);
        upload = null;
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllBytes(path, content);
            send("OK");
        }
        catch (IOException) { send("ERROR"); }
    }

    /// <summary>After the OK of AT+AFSS: firmware (*.bin) on the drive is "installed", with progress events.</summary>
    void UpdateFirmware()
    {
        var files = Directory.GetFiles(drive, "*.bin", new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive });
        for (var percent = 10; files.Length > 0 && percent <= 100; percent += 10)
        {
            Thread.Sleep(20);
            send($"+evn:FU,{percent}%");
        }
        foreach (var file in files) File.Delete(file);
    }
}
