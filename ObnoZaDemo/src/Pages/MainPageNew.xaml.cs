using ObnoZaDemo.ViewModel;

namespace ObnoZaDemo.Pages;

public partial class MainPageNew : ContentPage
{
    private readonly MainPageViewModel _viewModel;

    public MainPageNew(MainPageViewModel viewModel)
    {
        _viewModel = viewModel;
        // BindingContext is set before InitializeComponent so the XAML bindings resolve against
        // the view model when they are first created.
        BindingContext = viewModel;
        InitializeComponent();
    }

    /// <summary>
    /// Convert.ToInt32 rounds to the nearest integer, with halves going to the even one. For
    /// example, 49.6 and 50.4 both give 50, so that change is ignored.
    /// </summary>
    private async void OnLedBrightnessChanged(object? sender, ValueChangedEventArgs e)
    {
        // prevent double event being fired when the whole-number value did not change.
        if (Convert.ToInt32(e.NewValue) == Convert.ToInt32(e.OldValue))
            return;

        await _viewModel.LedBrightnessChanged();
    }

    private async void OnDisplayBrightnessChanged(object? sender, ValueChangedEventArgs e)
    {
        // prevent double event being fired when the whole-number value did not change.
        if (Convert.ToInt32(e.NewValue) == Convert.ToInt32(e.OldValue))
            return;

        await _viewModel.DisplayBrightnessChanged();
    }
}
