/*
 * Sets up the app host: turns on the MAUI app and Community Toolkit, shares one file picker
 * instance, registers the pages, view models and error popup as transient, then builds it.
 */
using CommunityToolkit.Maui;
using ObnoZaDemo.Pages;
using ObnoZaDemo.ViewModel;

namespace ObnoZaDemo;

public static class MauiProgram
{
    /// <summary>
    /// The start the platform calls: registers the pages, their view models and the services they
    /// take.
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit();

        builder.Services.AddSingleton(_ => FilePicker.Default);

        // Transient means each resolve creates a fresh page or view model, so none inherits state
        // from an earlier one.
        builder.Services.AddTransient<ConnectionPage>();
        builder.Services.AddTransient<ConnectionPageViewModel>();
        builder.Services.AddTransient<MainPageNew>();
        builder.Services.AddTransient<MainPageViewModel>();
        builder.Services.AddTransient<UpdatePage>();
        builder.Services.AddTransient<UpdatePageViewModel>();
        builder.Services.AddTransientPopup<ErrorPopup, ErrorPopupViewModel>();

        return builder.Build();
    }
}
