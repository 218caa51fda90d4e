using System.Collections.Concurrent;
using CommunityToolkit.Maui.Views;
using ObnoZaDemo.Pages;
using ObnoZaDemo.ViewModel;

namespace ObnoZa.Tests.Demo;

public class ConnectionPageTests
{
    /// <summary>
    /// The view model as the app's services create it, once its first port scan has let go of the
    /// port.
    /// </summary>
    public static async Task<ConnectionPageViewModel> CreateViewModel()
    {
        var viewModel = AppHost.Services.GetRequiredService<ConnectionPageViewModel>();
        // Both conditions are needed: index 0 shows the scan found and chose a port, and
        // PerformingAction false shows the scan has ended. Tests that open the port themselves
        // rely on that.
        await Wait.Until(viewModel, () => viewModel.SelectedPortIndex == 0 && !viewModel.PerformingAction);
        return viewModel;
    }

    [Fact]
    public async Task ConnectOpensTheChosenDeviceAndShowsTheMainPage()
    {
        var viewModel = await CreateViewModel();
        // The list must hold exactly the test device's port, so any other serial port seen on the
        // machine fails this assertion.
        Assert.Equal([TestDevice.Port], viewModel.FoundPorts);

        await viewModel.ConnectCommand.ExecuteAsync(null);
        // The cast fails if the connect command left the shell on any page other than MainPageNew.
        var page = (MainPageNew)AppHost.ShownPage();

        var mainViewModel = (MainPageViewModel)page.BindingContext;
        // All startup reads are awaited so that none is still pending when the port is closed
        // below.
        await MainPageTests.Loaded(mainViewModel);
        Assert.StartsWith("obnoza-", mainViewModel.DeviceName!.Result);
        // One more exchange, so that what the page's sliders sent on loading has been answered.
        await mainViewModel.LoadPatternCommand.ExecuteAsync(null);
        await mainViewModel.DisconnectCommand.ExecuteAsync(null);
    }

    [Fact]
    public async Task FirstScanSetsThePortListOnTheThreadThatCreatedTheViewModel()
    {
        var uiThread = new UiThread();
        var changedOn = new List<Thread>();
        var created = new TaskCompletionSource<ConnectionPageViewModel>();
        // The view model is created inside posted work so that UiThread is the current
        // SynchronizationContext while it is built, and the handler is attached before the scan
        // changes anything.
        uiThread.Post(_ =>
        {
            var viewModel = AppHost.Services.GetRequiredService<ConnectionPageViewModel>();
            viewModel.PropertyChanged += (_, _) => changedOn.Add(Thread.CurrentThread);
            created.SetResult(viewModel);
        }, null);
        var viewModel = await created.Task;
        await Wait.Until(viewModel, () => viewModel.SelectedPortIndex == 0 && !viewModel.PerformingAction);

        // Each recorded change must have been raised on UiThread's single thread.
        Assert.All(changedOn, thread => Assert.Same(uiThread.Thread, thread));
    }

    [Fact]
    public async Task PortThatCannotBeOpenedShowsTheErrorPopup()
    {
        var viewModel = await CreateViewModel();
        // A second port name is added by hand and selected; the test expects opening it to fail.
        viewModel.FoundPorts.Add("/dev/ttyUSB9");
        viewModel.SelectedPortIndex = 1;

        // Started without awaiting, because the popup is inspected and closed while the command is
        // still running; only then is the command awaited.
        var connecting = viewModel.ConnectCommand.ExecuteAsync(null);
        // The popup is the content of the top page on the shell's modal stack.
        var popup = (ErrorPopup)((ContentPage)Shell.Current.Navigation.ModalStack[^1]).Content;
        Assert.StartsWith("Could not initialize or open device connection.",
            ((ErrorPopupViewModel)popup.BindingContext).Message);

        await popup.CloseAsync();
        await connecting;
        // Once the popup is closed, the hand-added port is gone and only the test device's port is
        // listed.
        Assert.Equal([TestDevice.Port], viewModel.FoundPorts);
    }

    [Fact]
    public async Task PageInflatesWithItsViewModel()
    {
        // Resolving the page from the services also gives it its view model as binding context.
        var page = AppHost.Services.GetRequiredService<ConnectionPage>();
        var viewModel = (ConnectionPageViewModel)page.BindingContext;
        await Wait.Until(viewModel, () => viewModel.SelectedPortIndex == 0 && !viewModel.PerformingAction);

        // The casts follow the page's layout (ScrollView, Grid, first VerticalStackLayout, first
        // child), so any change to that layout breaks this line.
        var picker = (Picker)((VerticalStackLayout)((Grid)((ScrollView)page.Content).Content).Children[0]).Children[0];
        Assert.Equal(0, picker.SelectedIndex);
        Assert.True(picker.IsEnabled);
    }

    /// <summary>
    /// A platform's UI thread: one thread that runs what is posted to it, in order.
    /// </summary>
    private sealed class UiThread : SynchronizationContext
    {
        /// <summary>
        /// Work waits here until the thread takes it, in the order it was posted.
        /// </summary>
        private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _work = new();
        public readonly Thread Thread;

        public UiThread()
        {
            // The thread installs this context as its own, so continuations posted from work it
            // runs come back to it. The consuming loop blocks while the queue is empty and is
            // never completed; IsBackground keeps this thread from holding the test process open.
            Thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in _work.GetConsumingEnumerable()) callback(state);
            }) { IsBackground = true };
            Thread.Start();
        }

        /// <summary>
        /// Only Post is overridden; SynchronizationContext's own Send runs the callback at once on
        /// the caller's thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object? state) => _work.Add((d, state));
    }
}
