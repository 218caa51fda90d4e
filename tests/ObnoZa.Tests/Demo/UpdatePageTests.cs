using ObnoZaDemo.NavigationParams;
using ObnoZaDemo.Pages;
using ObnoZaDemo.Utils;
using ObnoZaDemo.ViewModel;

namespace ObnoZa.Tests.Demo;

public class UpdatePageTests : IDisposable
{
    /// <summary>
    /// One fixed temp path serves every test; the tests run one at a time, so they never write it
    /// at once.
    /// </summary>
    private readonly string _firmware = Path.Combine(Path.GetTempPath(), "obnoza-firmware.bin");

    public UpdatePageTests() => File.WriteAllBytes(_firmware, [1, 2, 3, 0, 255]);

    public void Dispose()
    {
        File.Delete(_firmware);
        // Unset after each test so that no later test inherits the vendor address used here.
        Environment.SetEnvironmentVariable("OBNOZA_VENDOR_API", null);
    }

    [Fact]
    public async Task AppUpdateHintShowsOnlyForANewerVersion()
    {
        // A far higher version shows the hint and a far lower one does not; with no vendor
        // answering, the hint stays off too.
        using (VendorStandIn.Start("99.0.0"))
            Assert.True(await UpdateAvailable());
        using (VendorStandIn.Start("0.0.1"))
            Assert.False(await UpdateAvailable());
        VendorStandIn.PointAtNothing();
        Assert.False(await UpdateAvailable());
    }

    [Fact]
    public async Task UpdateCommandShowsTheUpdatePageWithTheDevice()
    {
        var connection = await ConnectionPageTests.CreateViewModel();
        // The update command opens UpdatePage with the device the scan found.
        await connection.UpdateCommand.ExecuteAsync(null);

        var page = (UpdatePage)AppHost.ShownPage();
        var viewModel = (UpdatePageViewModel)page.BindingContext;
        // The device version is read asynchronously, so Result is only used once the task has
        // completed.
        await viewModel.DeviceVersion!.TaskCompleted;
        Assert.Equal(new Version(0, 9, 0), viewModel.DeviceVersion.Result);
        Assert.True(viewModel.ChoosingMethod);
        // Disconnecting frees the port for the next test.
        await viewModel.DisconnectCommand.ExecuteAsync(null);
    }

    [Fact]
    public async Task ManualUpdateUploadsThePickedFirmwareAndFollowsTheUpdate()
    {
        // The device is opened directly, with no connection page; the using closes it at the end
        // of the test.
        using var device = TestDevice.Open();
        var viewModel = Create(device, new PickerStandIn(_firmware));

        await viewModel.ManualUpdateCommand.ExecuteAsync(null);

        AssertUpdated(viewModel);
    }

    [Fact]
    public async Task AutomaticUpdateTakesTheLatestFirmwareFromTheVendor()
    {
        using var vendor = VendorStandIn.Start("1.0.0", "0.9.5", _firmware);
        using var device = TestDevice.Open();
        // The picker returns nothing, so the firmware that gets installed can only have come from
        // the vendor.
        var viewModel = Create(device, new PickerStandIn(null));

        await viewModel.AutomaticUpdateCommand.ExecuteAsync(null);

        AssertUpdated(viewModel);
    }

    [Fact]
    public async Task NoPickedFileIsReportedAndNothingIsUploaded()
    {
        using var device = TestDevice.Open();
        var viewModel = Create(device, new PickerStandIn(null));

        await viewModel.ManualUpdateCommand.ExecuteAsync(null);

        // Without a file the process still finishes, with its own message, and no firmware reaches
        // the drive.
        Assert.True(viewModel.FinishedProcess);
        Assert.Equal("No firmware file was picked.", viewModel.FinalMessage);
        Assert.Empty(Directory.GetFiles(TestDevice.Drive, "*.bin"));
    }

    private static async Task<bool> UpdateAvailable()
    {
        var viewModel = await ConnectionPageTests.CreateViewModel();
        // UpdateAvailable is worked out asynchronously; its result is read only after it has
        // completed.
        await viewModel.UpdateAvailable.TaskCompleted;
        return viewModel.UpdateAvailable.Result;
    }

    private static UpdatePageViewModel Create(ObnoZa.Lib.Core.Devices.ManagedObnoZaDevice device, IFilePicker picker)
    {
        // The picker comes from the extra argument and every other constructor argument from the
        // app's services.
        var viewModel = ActivatorUtilities.CreateInstance<UpdatePageViewModel>(AppHost.Services, picker);
        viewModel.ApplyQueryAttributes(
            ViewModelWithParam<UpdatePageNavigationParam>.CreateParameters(new UpdatePageNavigationParam(device)));
        return viewModel;
    }

    private static void AssertUpdated(UpdatePageViewModel viewModel)
    {
        Assert.Equal("The firmware was updated.", viewModel.FinalMessage);
        Assert.True(viewModel.FinishedProcess);
        Assert.False(viewModel.InProgress);
        // Both progress values reach 1, meaning every step and sub-step ran to the end.
        Assert.Equal(1, viewModel.StepProgress);
        Assert.Equal(1, viewModel.SubStepProgress);
        // The device takes the firmware off its drive once it has updated.
        Assert.Empty(Directory.GetFiles(TestDevice.Drive, "*.bin"));
    }
}
