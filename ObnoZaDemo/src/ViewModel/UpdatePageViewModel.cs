using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using Nito.Mvvm;
using ObnoZa.Lib.Core.Devices;
using ObnoZa.Lib.Core.Utils;
using ObnoZaDemo.NavigationParams;
using ObnoZaDemo.Utils;

namespace ObnoZaDemo.ViewModel;

/// <summary>
/// Updates the device's firmware from a picked file or from the vendor's latest: uploads it to the
/// device's drive, asks the device to scan its storage and follows the update to its end.
/// </summary>
public partial class UpdatePageViewModel(IFilePicker filePicker) : ViewModelWithParam<UpdatePageNavigationParam>
{
    private const string FirmwareApi = "/versioning/api/obnozafirmware_YOUR_APP_ID";

    private ManagedObnoZaDevice? _device;

    [ObservableProperty]
    private NotifyTask<Version>? _deviceVersion;

    [ObservableProperty]
    private bool _choosingMethod = true;

    [ObservableProperty]
    private bool _inProgress;

    [ObservableProperty]
    private bool _finishedProcess;

    [ObservableProperty]
    private string _currentStep = "";

    [ObservableProperty]
    private double _stepProgress;

    [ObservableProperty]
    private string _currentSubStep = "";

    [ObservableProperty]
    private double _subStepProgress;

    [ObservableProperty]
    private string _finalMessage = "";

    public override void InitParameters(UpdatePageNavigationParam navigationParameter)
    {
        _device = navigationParameter.Device;
        DeviceVersion = NotifyTask.Create(async () => await navigationParameter.Device.FirmwareVersion, null!);
    }

    [RelayCommand]
    private async Task ManualUpdate()
    {
        var file = await filePicker.PickAsync();
        if (file == null)
        {
            Finish("No firmware file was picked.");
            return;
        }

        await using var firmware = File.OpenRead(file.FullPath);
        await Update(file.FileName, firmware);
    }

    [RelayCommand]
    private async Task AutomaticUpdate()
    {
        string version;
        var firmware = new MemoryStream();
        try
        {
            using var client = new HttpClient();
            dynamic? latest = JsonConvert.DeserializeObject(
                await client.GetStringAsync($"{VendorApi.BaseAddress}{FirmwareApi}/latest"));
            version = (string)latest!["version"];
            await (await client.GetStreamAsync($"{VendorApi.BaseAddress}{FirmwareApi}/file")).CopyToAsync(firmware);
        }
        catch (Exception)
        {
            Finish("Downloading the latest firmware failed.");
            return;
        }

        firmware.Seek(0, SeekOrigin.Begin);
        await Update($"firmware-{version}.bin", firmware);
    }

    [RelayCommand]
    private async Task Disconnect()
    {
        _device?.Dispose();
        await Shell.Current.GoToAsync("//ConnectionPage");
    }

    private async Task Update(string fileName, Stream firmware)
    {
        var device = _device!;
        var updated = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        void OnUploadProgress(object? sender, FileUploadProgress progress) => SubStepProgress = progress.Progress;
        void OnUpdateProgress(object? sender, double progress)
        {
            SubStepProgress = progress;
            if (progress >= 1) updated.TrySetResult();
        }

        ChoosingMethod = false;
        InProgress = true;
        device.FileUploadProgress += OnUploadProgress;
        device.FirmwareUpdateProgress += OnUpdateProgress;
        try
        {
            SetStep(1, $"Uploading {fileName} to the device");
            await device.UploadFile(fileName, firmware);

            SetStep(2, "Asking the device to scan its storage");
            await device.ActivateFileStorageScan();

            SetStep(3, "Updating the firmware");
            await updated.Task.WaitAsync(TimeSpan.FromMinutes(2));

            StepProgress = 1;
            Finish("The firmware was updated.");
        }
        catch (Exception)
        {
            Finish("The device did not answer; the firmware was not updated.");
        }
        finally
        {
            device.FileUploadProgress -= OnUploadProgress;
            device.FirmwareUpdateProgress -= OnUpdateProgress;
        }
    }

    private void SetStep(int step, string subStep)
    {
        CurrentStep = $"Step {step} of 3";
        StepProgress = (step - 1) / 3d;
        CurrentSubStep = subStep;
        SubStepProgress = 0;
    }

    private void Finish(string message)
    {
        FinalMessage = message;
        ChoosingMethod = false;
        InProgress = false;
        FinishedProcess = true;
    }
}
