using ObnoZa.Lib.Core.Devices;
using ObnoZaDemo.NavigationParams;
using ObnoZaDemo.Pages;
using ObnoZaDemo.Utils;
using ObnoZaDemo.ViewModel;

namespace ObnoZa.Tests.Demo;

public class MainPageTests : IDisposable
{
    // A small picture: a 1x1 PNG.
    private static readonly byte[] Picture = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

    /// <summary>
    /// xUnit creates a new instance for each test, so each test opens its own connection, and
    /// Dispose closes it afterwards.
    /// </summary>
    private readonly ManagedObnoZaDevice _device = TestDevice.Open();

    public void Dispose() => _device.Dispose();

    private async Task<MainPageViewModel> Start(string? pickedFile = null)
    {
        // ActivatorUtilities takes the picker from the extra argument and every other constructor
        // argument from the app's services.
        var viewModel = ActivatorUtilities.CreateInstance<MainPageViewModel>(AppHost.Services, new PickerStandIn(pickedFile));
        // The device reaches the view model the way shell navigation hands it over, as query
        // attributes.
        viewModel.ApplyQueryAttributes(
            ViewModelWithParam<MainPageNavigationParam>.CreateParameters(new MainPageNavigationParam(_device)));
        await Loaded(viewModel);
        return viewModel;
    }

    /// <summary>
    /// Waits for everything the page reads from the device when it starts, so that no reply is
    /// still on its way when a test closes the port.
    /// </summary>
    public static async Task Loaded(MainPageViewModel viewModel)
    {
        // The tasks are awaited one after another; a failed read rethrows here and fails the test.
        foreach (var task in new[] { viewModel.DeviceName!.Task, viewModel.DeviceId!.Task,
                     viewModel.DeviceManufacturer!.Task, viewModel.DeviceVersion!.Task, viewModel.LedInitTask!.Task,
                     viewModel.DisplayBrightnessInitTask!.Task, viewModel.FileInitTask!.Task,
                     viewModel.PatternInitTask!.Task, viewModel.FreeSpaceInitTask!.Task, viewModel.TotalSpaceInitTask!.Task })
            await task;
    }

    [Fact]
    public async Task PageShowsTheDeviceInfoAndStorage()
    {
        // Touching Services builds the app once, with its window and shell, before Shell.Current
        // is used.
        _ = AppHost.Services;
        await Shell.Current.GoToAsync("//MainPage",
            ViewModelWithParam<MainPageNavigationParam>.CreateParameters(new MainPageNavigationParam(_device)));
        var page = (MainPageNew)AppHost.ShownPage();
        var viewModel = (MainPageViewModel)page.BindingContext;
        await Loaded(viewModel);

        Assert.Equal("obnoza-standin", await viewModel.DeviceName!.Task);
        Assert.Equal(await _device.GetManufacturer(), await viewModel.DeviceManufacturer!.Task);
        Assert.Equal(await _device.GetId(), await viewModel.DeviceId!.Task);
        Assert.Equal(new Version(0, 9, 0), await viewModel.DeviceVersion!.Task);
        // Sizes are formatted as a whole number with at most one decimal, a space and a unit, such
        // as "12.5 GB" or "512 B".
        Assert.Matches(@"^\d+(\.\d)? [KMGT]?B$", viewModel.FreeSpace);
        Assert.Matches(@"^\d+(\.\d)? [KMGT]?B$", viewModel.TotalSpace);
    }

    [Fact]
    public async Task LedChangesReachTheDevice()
    {
        var viewModel = await Start();

        viewModel.LedBrightness = 50;
        await viewModel.LedBrightnessChanged();
        // The brightness is read back from the solid colour itself: GetBrightness of that colour
        // gives 50.
        Assert.Equal(50, ColorUtils.GetBrightness((await _device.GetSolidColor()).Color));

        viewModel.LedByte = 5;
        await viewModel.LedByteChangedCommand.ExecuteAsync(null);
        // The LED byte travels in the same solid-colour setting, as its LedBits.
        Assert.Equal(5, (await _device.GetSolidColor()).LedBits);

        // Brightness goes back to 100 before red is chosen, because brightness shows up in the
        // colour, as the 50 above did.
        viewModel.LedBrightness = 100;
        viewModel.SelectedColor = Colors.Red;
        await viewModel.ColorSelectedCommand.ExecuteAsync(null);
        Assert.Equal("#FF0000", (await _device.GetSolidColor()).Color.ToHex());
    }

    [Fact]
    public async Task DisplayBrightnessIsSent()
    {
        var viewModel = await Start();

        viewModel.DisplayBrightness = 42;
        await viewModel.DisplayBrightnessChanged();

        // Display brightness is a setting separate from the LED colour and is read back on its
        // own.
        Assert.Equal(42, await _device.GetDisplayBrightness());
    }

    [Fact]
    public async Task PicturesAreListedAddedViewedAndRemoved()
    {
        // Written straight into the drive folder, so the device lists this picture without any
        // upload.
        File.WriteAllBytes(Path.Combine(TestDevice.Drive, "on-device.png"), Picture);
        var picked = Path.Combine(Path.GetTempPath(), "picked.png");
        File.WriteAllBytes(picked, Picture);
        // The picker hands back this temporary file; the upload keeps its file name, which is why
        // the test looks for picked.png on the drive.
        var viewModel = await Start(picked);
        Assert.Contains(viewModel.Files, file => file.Name == "on-device.png" && file.Size == Picture.Length);

        await viewModel.AddFileCommand.ExecuteAsync(null);
        // A progress of 1 means the whole file went up.
        Assert.Equal(1, viewModel.FileUploadProgress);
        Assert.Equal(Picture, File.ReadAllBytes(Path.Combine(TestDevice.Drive, "picked.png")));
        // Assert.Single checks that the file is listed exactly once and returns it, so it becomes
        // the selection that the view and remove commands act on.
        viewModel.SelectedFile = Assert.Single(viewModel.Files, file => file.Name == "picked.png");

        await viewModel.ViewFileCommand.ExecuteAsync(null);
        // The image shown must be the selected file's own preview object, not an equal copy.
        Assert.Same(viewModel.SelectedFile.Preview, viewModel.CurrentImageSource);

        await viewModel.RemoveFileCommand.ExecuteAsync(null);
        Assert.DoesNotContain(viewModel.Files, file => file.Name == "picked.png");
        Assert.False(File.Exists(Path.Combine(TestDevice.Drive, "picked.png")));

        // Formatting also removes on-device.png, written at the start, so no file is left in the
        // list.
        await viewModel.FormatDeviceCommand.ExecuteAsync(null);
        Assert.Empty(viewModel.Files);
        // The picked file lies in the temp folder, outside the drive, so the test deletes it
        // itself.
        File.Delete(picked);
    }

    [Fact]
    public async Task NoSelectedFileMakesViewAndRemoveDoNothing()
    {
        File.WriteAllBytes(Path.Combine(TestDevice.Drive, "kept.png"), Picture);
        var viewModel = await Start();

        // With no file selected, both commands must change nothing.
        await viewModel.ViewFileCommand.ExecuteAsync(null);
        await viewModel.RemoveFileCommand.ExecuteAsync(null);

        Assert.Null(viewModel.CurrentImageSource);
        Assert.Contains(viewModel.Files, file => file.Name == "kept.png");
        Assert.True(File.Exists(Path.Combine(TestDevice.Drive, "kept.png")));
        // Removed by hand so that later tests, which share the drive, do not list it.
        File.Delete(Path.Combine(TestDevice.Drive, "kept.png"));
    }

    [Fact]
    public async Task PatternLinesAreAddedUploadedLoadedAndRemoved()
    {
        var viewModel = await Start();
        // Clearing drops the lines loaded from the device at start, so the upload sends only the
        // two lines added below.
        viewModel.Pattern.Clear();

        // Each added line takes the current LedByte and Color, so both lines carry 3, with red and
        // then blue.
        viewModel.LedByte = 3;
        viewModel.Color = Colors.Red;
        await viewModel.AddPatternLineCommand.ExecuteAsync(null);
        viewModel.Color = Colors.Blue;
        await viewModel.AddPatternLineCommand.ExecuteAsync(null);
        await viewModel.UploadPatternCommand.ExecuteAsync(null);

        // The local list is emptied before loading, so the lines checked next can only have come
        // back from the device, in upload order.
        viewModel.Pattern.Clear();
        await viewModel.LoadPatternCommand.ExecuteAsync(null);
        Assert.Equal(["#FF0000", "#0000FF"], viewModel.Pattern.Select(line => line.Color));
        Assert.All(viewModel.Pattern, line => Assert.Equal("3", line.LedBits));

        viewModel.SelectedPatternLine = viewModel.Pattern[0];
        // The selected first line, red, is removed, which leaves blue alone.
        await viewModel.RemovePatternLineCommand.ExecuteAsync(null);
        Assert.Equal("#0000FF", Assert.Single(viewModel.Pattern).Color);
    }

    [Fact]
    public async Task DisconnectDisposesTheDevice()
    {
        var viewModel = await Start();

        await viewModel.DisconnectCommand.ExecuteAsync(null);

        // The test sees the closed port through the same device object it handed to the view
        // model.
        Assert.False(_device.SerialPort!.IsOpen);
    }
}
