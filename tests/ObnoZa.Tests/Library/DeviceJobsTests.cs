/*
 * Runs the library's device jobs end to end through ManagedObnoZaDevice. Each test opens its own
 * device with TestDevice.Open, drives it through the library calls and checks the results against
 * the files that are actually on the mounted drive. Files and directories a test creates are
 * deleted in finally blocks, because other tests count the drive's entries and expect only
 * readme.txt besides their own. Several tests also pin down timing and recovery: an error reply
 * ends in a cancellation only after the command's timeout, and the next command must still be
 * answered.
 */
using System.Diagnostics;
using Microsoft.Maui.Graphics;
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Commands;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Tests.Library;

/// <summary>
/// The library's jobs through ManagedObnoZaDevice, against the device stand-in.
/// </summary>
public class DeviceJobsTests
{
    /// <summary>
    /// Full path of a name on the mounted drive, used to set up and check files directly, without
    /// going through the device.
    /// </summary>
    private static string OnDrive(string name) => Path.Combine(TestDevice.Drive, name);

    [Fact]
    public async Task DeviceInfoComesFromLazyPropertiesAndGetters()
    {
        using var device = TestDevice.Open();
        // The lazy properties and the Get methods must give the same tuple, and the localhost
        // address is compared with the whole text of readme.txt.
        var expected = ("obnoza-standin", "ObnoZa", "0001", new Version(0, 9, 0), File.ReadAllText(OnDrive("readme.txt")));
        Assert.Equal(expected, (await device.Name, await device.Manufacturer, await device.Id,
            await device.FirmwareVersion, await device.LocalhostAddress));
        Assert.Equal(expected, (await device.GetName(), await device.GetManufacturer(), await device.GetId(),
            await device.GetFirmwareVersion(), device.GetLocalhostAddress()));
    }

    [Fact]
    public async Task StorageInfoListsSpaceFilesDirectoriesAndPictures()
    {
        using var device = TestDevice.Open();
        // A 10-byte .png should appear both in the file list and in the picture list, while the
        // directory should appear only in the directory list.
        File.WriteAllBytes(OnDrive("storage-test.png"), new byte[10]);
        Directory.CreateDirectory(OnDrive("storage-test"));
        // Enough names that the file list is longer than one 512-byte read.
        var longNames = Enumerable.Range(0, 20).Select(i => OnDrive($"storage-test-with-a-long-name-{i:D2}.dat")).ToList();
        longNames.ForEach(name => File.WriteAllText(name, "x"));
        try
        {
            var total = await device.GetTotalStorageSpace();
            Assert.Equal(new DriveInfo(TestDevice.Drive).TotalSize, total);
            // Free space must be at least 1 and no more than the total that was just read.
            Assert.InRange(await device.GetFreeStorageSpace(), 1, total);
            var files = await device.GetFileList();
            // 22 = readme.txt + storage-test.png + the 20 long names, so the directory is not
            // counted among the files.
            Assert.Equal(22, files.Count);
            Assert.Equal(new FileInfo(OnDrive("readme.txt")).Length, files["readme.txt"]);
            Assert.Equal(10, files["storage-test.png"]);
            Assert.Equal(["storage-test"], device.GetDirectoryList());
            Assert.Equal(new Dictionary<string, long> { ["storage-test.png"] = 10 }, device.GetPictureList());
        }
        finally
        {
            File.Delete(OnDrive("storage-test.png"));
            Directory.Delete(OnDrive("storage-test"));
            longNames.ForEach(File.Delete);
        }
    }

    [Fact]
    public async Task SolidColourIsReadBack()
    {
        using var device = TestDevice.Open();
        await device.SetSolidColor(new SolidColor(5, Color.FromArgb("#12AB34")));
        var color = await device.GetSolidColor();
        Assert.Equal((5, "#12AB34"), (color.LedBits, color.Color.ToHex()));
    }

    [Fact]
    public async Task PatternIsReadBackAndPlays()
    {
        using var device = TestDevice.Open();
        PatternLine[] lines = [new(1, Color.FromArgb("#FF0000"), 10, 200), new(6, Color.FromArgb("#0080FF"), 20, 100)];
        await device.SetPattern(lines);
        // The lines are compared as text so that colours are matched by their hex value.
        static string Text(PatternLine l) => $"{l.LedBits},{l.Color.ToHex()},{l.Speed},{l.Delay}";
        Assert.Equal(lines.Select(Text), (await device.GetPattern()).Select(Text));
        await device.PlayPattern(2);

        // A step whose reply is not an AT reply ends on that reply, not on the step's timeout.
        await new CompositeAtCommand([new CheckFileExistsCmdFactory("readme.txt")]).Execute(device)
            .WaitAsync(TimeSpan.FromSeconds(2));
    }

    [Fact]
    public async Task BrightnessIsReadBackRefusedAbove100AndQuickSetsEndWithTheLast()
    {
        using var device = TestDevice.Open();
        await device.SetDisplayBrightness(35);
        Assert.Equal(35, await device.GetDisplayBrightness());
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => device.SetDisplayBrightness(101));

        // The four sets are started without awaiting one another, so the last value issued, 90,
        // must be the one the device ends on.
        await Task.WhenAll(new[] { 60, 70, 80, 90 }.Select(device.SetDisplayBrightness).ToList());
        Assert.Equal(90, await device.GetDisplayBrightness());
    }

    [Fact]
    public async Task SettingsAreReadBack()
    {
        using var device = TestDevice.Open();
        (Action<bool> Set, Func<bool> Get)[] settings =
        [
            (device.SetShowAfterDrop, device.GetShowAfterDrop),
            (device.SetAllowWebFileServer, device.GetAllowWebFileServer),
            (device.SetAllowMassStorage, device.GetAllowMassStorage),
        ];
        foreach (var (set, get) in settings)
        {
            // Writing the opposite of the current value makes the read-back meaningful whatever
            // state the device starts in.
            var value = !get();
            set(value);
            Assert.Equal(value, get());
        }
        // This setting has no getter here, so the call is only checked for not throwing.
        await device.SetAllowAutoStorageScan(false);
    }

    [Fact]
    public void WiFiSsidIsReadBackAndOver32CharactersRefused()
    {
        using var device = TestDevice.Open();
        device.SetWiFiConfig("home-net", "secret-pass");
        Assert.Equal("home-net", device.GetWiFiConfig());
        // 33 characters is refused, whether it is given as the SSID or as the password.
        var tooLong = new string('x', 33);
        Assert.Throws<ArgumentOutOfRangeException>(() => device.SetWiFiConfig(tooLong, "secret-pass"));
        Assert.Throws<ArgumentOutOfRangeException>(() => device.SetWiFiConfig("home-net", tooLong));
    }

    [Fact]
    public async Task PictureOnTheDriveIsShown()
    {
        using var device = TestDevice.Open();
        File.WriteAllBytes(OnDrive("show-test.png"), [0]);
        try { await device.ShowPicture("show-test.png"); }
        finally { File.Delete(OnDrive("show-test.png")); }
    }

    [Fact]
    public async Task ErrorReplyEndsInCancelAfterTheTimeoutAndTheNextCommandWorks()
    {
        using var device = TestDevice.Open();
        var watch = Stopwatch.StartNew();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => device.ShowPicture("not-there.png"));
        // The 2.9-second lower bound checks that the cancellation comes from the command's timeout
        // and not straight from the error reply.
        Assert.InRange(watch.Elapsed.TotalSeconds, 2.9, 10);
        // A later command must still be answered, so the failed command left nothing behind that
        // blocks the queue.
        Assert.Equal("obnoza-standin", await device.GetName());
    }

    [Fact]
    public async Task FileIsUploadedReadAndDeletedOnTheDrive()
    {
        using var device = TestDevice.Open();
        Assert.Equal(TestDevice.Drive, await device.DriveName);
        const string name = "upload-test.dat";
        // 2500 bytes whose values run 0 to 255 and then wrap, so a misplaced chunk would change
        // the bytes read back.
        var data = Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray();
        var progress = new List<double>();
        device.FileUploadProgress += (_, p) => progress.Add(p.Progress);
        try
        {
            await device.UploadFile(name, new MemoryStream(data));
            // The values match 1024-byte chunks with progress rounded to three places: 1024/2500 =
            // 0.4096 → 0.41, 2048/2500 = 0.8192 → 0.819, then 2500/2500 = 1.0.
            Assert.Equal([0.41, 0.819, 1.0], progress);
            Assert.True(await device.FileExists(name));
            Assert.Equal(data, (await device.GetFile(name)).ToArray());
            await device.DeleteFile(name);
            Assert.False(await device.FileExists(name));
            // Deleting a file that is already gone must not throw.
            await device.DeleteFile(name);
        }
        finally { File.Delete(OnDrive(name)); }
    }

    [Fact]
    public async Task GettingAFileThatIsNotOnTheDriveFailsAndTheNextCommandWorks()
    {
        using var device = TestDevice.Open();
        // The 10-second limit turns a hang into a test failure, since a TimeoutException is not
        // the expected FileNotFoundException.
        await Assert.ThrowsAsync<FileNotFoundException>(() => device.GetFile("missing.bin").WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.Equal("obnoza-standin", await device.GetName());
    }

    [Fact]
    public async Task DeleteAsTheFirstFileCallOfADeviceWorks()
    {
        // The file is written before the device opens, so the delete is the first file call this
        // device makes.
        File.WriteAllText(OnDrive("first.txt"), "x");
        using var device = TestDevice.Open();

        await device.DeleteFile("first.txt");

        Assert.False(File.Exists(OnDrive("first.txt")));
    }

    [Fact]
    public async Task RestartAndFormatDiskLeaveOnlyTheReadme()
    {
        using var device = TestDevice.Open();
        await device.Restart();
        File.WriteAllText(OnDrive("format-test.txt"), "x");
        Directory.CreateDirectory(OnDrive("format-test"));
        await device.FormatDisk();
        // The listing includes directories, so this checks that formatting removed both the file
        // and the directory and kept only readme.txt.
        Assert.Equal([OnDrive("readme.txt")], Directory.GetFileSystemEntries(TestDevice.Drive));
    }

    [Fact]
    public async Task StorageScanWithFirmwareOnTheDriveReportsUpdateProgressToTheEnd()
    {
        using var device = TestDevice.Open();
        var progress = new List<double>();
        var done = new TaskCompletionSource();
        // The done task completes on the first value at or above 1.0, and later values are still
        // recorded.
        device.FirmwareUpdateProgress += (_, p) => { progress.Add(p); if (p >= 1.0) done.TrySetResult(); };
        File.WriteAllBytes(OnDrive("firmware.bin"), [1, 2, 3]);
        try
        {
            await device.ActivateFileStorageScan();
            await done.Task.WaitAsync(TimeSpan.FromSeconds(5));
            // A list equal to its sorted self means progress never went down.
            Assert.Equal(progress.Order(), progress);
            Assert.Equal(1.0, progress[^1]);
        }
        finally { File.Delete(OnDrive("firmware.bin")); }
    }
}
