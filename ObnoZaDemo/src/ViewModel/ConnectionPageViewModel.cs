/*
 * Drives the connection page: it scans for device ports, keeps the user's chosen port across
 * rescans, checks online whether a newer app version exists, and opens the chosen device before
 * navigating to the main or update page. All three commands share the PerformingAction flag. Each
 * command sets it while running, and it disables the others through their CanExecute checks. A
 * SelectedPortIndex of -1 also keeps connect and update disabled. A refresh is queued on the main
 * thread during construction so the port list fills as soon as the page exists.
 */
using System.Collections.ObjectModel;
using ObnoZa.Lib.Core;
using ObnoZa.Lib.Core.Devices;
using ObnoZa.Lib.Core.Abstractions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ObnoZaDemo.NavigationParams;
using Nito.Mvvm;
using Nito.AsyncEx;
using CommunityToolkit.Maui.Core;
using ObnoZaDemo.Utils;
using Newtonsoft.Json;
using System.Net.Http;
using System;

namespace ObnoZaDemo.ViewModel;

public partial class ConnectionPageViewModel : ObservableObject
{
    private readonly IPopupService _popupService;
    /// <summary>
    /// Starts as false and becomes true only when the server reports a version strictly higher than
    /// the running assembly's; any network, parse or message mismatch yields false.
    /// </summary>
    public NotifyTask<bool> UpdateAvailable { get; }

    public IAsyncRelayCommand ConnectCommand { get; }
    public IAsyncRelayCommand UpdateCommand { get; }
    public IAsyncRelayCommand RefreshCommand { get; }

    /// <summary>
    /// Every change re-evaluates CanExecute on all three commands, so the buttons enable and
    /// disable as actions start and finish.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    [NotifyCanExecuteChangedFor(nameof(ConnectCommand))]
    [NotifyCanExecuteChangedFor(nameof(UpdateCommand))]
    private bool _performingAction = false;

    /// <summary>
    /// -1 means no port is selected.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConnectCommand))]
    [NotifyCanExecuteChangedFor(nameof(UpdateCommand))]
    private int _selectedPortIndex = -1;

    public ObservableCollection<string> FoundPorts { get; } = new ObservableCollection<string>();

    public ConnectionPageViewModel(IPopupService popupService)
    {
        _popupService = popupService;

        ConnectCommand = new AsyncRelayCommand(ConnectToDevice, CanConnect);
        // Update reuses CanConnect because it also needs a selected port and no running action.
        UpdateCommand = new AsyncRelayCommand(UpdateDevice, CanConnect);
        RefreshCommand = new AsyncRelayCommand(RefreshList, CanRefresh);

        UpdateAvailable = NotifyTask.Create(async () =>
        {
            var currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            if (currentVersion == null) return false;

            string content;
            try
            {
                // Create a new client every time to permit reliable DNS resolution
                using var client = new HttpClient();
                content = await (await client.GetAsync($"{VendorApi.BaseAddress}/versioning/api/obnozademo_YOUR_APP_ID/latest")).Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                // If we can't check because of network/firewall errors just assume it's up-to-date and continue
                return false;
            }

            dynamic? parsedContent = JsonConvert.DeserializeObject(content);
            if (parsedContent == null) return false;
            // Only a response whose message matches exactly counts; any other reply is treated as
            // no update.
            if (!(parsedContent["message"] == "Successfully got latest version")) return false;

            return new Version((string)parsedContent["version"]).CompareTo(currentVersion) > 0;
        }, false);

        // Discard of task doesn't matter since it's updating data, even if it gets refreshed it doesn't matter and there's no harmful symbiotic relationship with the code
        _ = MainThread.InvokeOnMainThreadAsync(RefreshList);
    }

    private bool CanRefresh()
    {
        return !PerformingAction;
    }

    private async Task RefreshList()
    {
        PerformingAction = true;

        var watch = System.Diagnostics.Stopwatch.StartNew(); // Use a stopwatch to make sure there's always some delay here to prevent "flashing" on the UI

        try
        {
            var ports = await ObnoZaScanner.GetDevices();

            // The selected port name is captured before the list is cleared, so the selection can
            // be restored by name rather than by a stale index.
            string? currentPort = SelectedPortIndex >= 0 ? FoundPorts[SelectedPortIndex] : null;

            await MainThread.InvokeOnMainThreadAsync(() => FoundPorts.Clear());

            foreach (var port in ports)
            {
                await MainThread.InvokeOnMainThreadAsync(() => FoundPorts.Add(port));
            }

            // Example: "COM3" was selected and the new list is [COM1, COM3], so the index becomes
            // 1; if COM3 is gone, the first port is selected. With no ports found, the index is
            // not set here.
            if (FoundPorts.Count > 0)
            {
                if (currentPort != null && FoundPorts.Contains(currentPort))
                {
                    SelectedPortIndex = FoundPorts.IndexOf(currentPort);
                }
                else
                {
                    SelectedPortIndex = 0;
                }
            }
        }
        finally
        {
            watch.Stop();
            // Example: a 100 ms scan waits another 150 ms, so the busy state lasts at least 250
            // ms.
            if (watch.ElapsedMilliseconds < 250) await Task.Delay((int)(250 - watch.ElapsedMilliseconds));

            // The flag is cleared on the main thread because it raises CanExecuteChanged for
            // UI-bound commands.
            await MainThread.InvokeOnMainThreadAsync(() => PerformingAction = false);
        }
    }

    private bool CanConnect()
    {
        return !PerformingAction && SelectedPortIndex != -1;
    }

    private async Task ConnectToDevice()
    {
        PerformingAction = true;

        try
        {
            if (SelectedPortIndex == -1) return;

            var device = new ManagedObnoZaDevice();
            // Open is attempted only when Initialize succeeded; either failure disposes the device
            // and shows the error.
            if (!device.Initialize(FoundPorts[SelectedPortIndex]) || !device.Open())
            {
                await _popupService.ShowPopupAsync<ErrorPopupViewModel>(onPresenting: viewModel => viewModel.ApplyQueryAttributes(ViewModelWithParam<string>.CreateParameters("Could not initialize or open device connection. Device may be disconnected, please refresh and try again.")));
                device.Dispose();
                // RefreshList sets and clears PerformingAction itself; the finally below clears it
                // again.
                await RefreshList(); // Refresh the list to make sure a disconnected device doesn't linger there
                return;
            }

            // 0.8 because versioning system is awful and some devices that got shipped are actually 0.7, even though they're 0.8 at heart)
            Version minimumVersion = new Version(0, 8);
            var deviceVersion = await device.FirmwareVersion;

            // Example: firmware 0.7 makes 0.8 compare higher, so the device is rejected; 0.8 or
            // later passes.
            if (minimumVersion.CompareTo(deviceVersion) > 0)
            {
                await _popupService.ShowPopupAsync<ErrorPopupViewModel>(onPresenting: viewModel => viewModel.ApplyQueryAttributes(ViewModelWithParam<string>.CreateParameters("Devices firmware is outdated and not supported by this version of application. Please update the firmware before attempting to connect.")));
                device.Dispose();
                return;
            }

            var param = new MainPageNavigationParam(device);
            // On success the opened device is passed to the main page and is not disposed here.
            await Shell.Current.GoToAsync("//MainPage", ViewModelWithParam<MainPageNavigationParam>.CreateParameters(param));
        }
        finally
        {
            PerformingAction = false; // Reset since we've been rerouted
        }
    }

    private async Task UpdateDevice()
    {
        PerformingAction = true;

        try
        {
            if (SelectedPortIndex == -1) return;

            var device = new ManagedObnoZaDevice();
            device.Initialize(FoundPorts[SelectedPortIndex]); // Returns true/false for success, skip check since it'll fail later as there's no device anyway
            // Open's result is also ignored; the update page receives the device either way.
            device.Open();

            var param = new UpdatePageNavigationParam(device);
            await Shell.Current.GoToAsync("//UpdatePage", ViewModelWithParam<UpdatePageNavigationParam>.CreateParameters(param));
        }
        finally
        {
            PerformingAction = false; // Reset since we've been rerouted
        }
    }
}
