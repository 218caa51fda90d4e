// Stand-in for the CommunityToolkit.Maui package, which is not served here: only the members the
// demo calls. The popup service shows a popup view as the content of a modal ContentPage pushed on
// the first window's page (Application.Current.Windows[0].Page.Navigation.PushModalAsync), and
// its task completes when the popup is closed (Popup.CloseAsync).

using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Core
{
    /// <summary>Shows the popup view registered for a view model.</summary>
    public interface IPopupService
    {
        /// <summary>
        /// Resolves <typeparamref name="TViewModel"/> and its popup view, runs
        /// <paramref name="onPresenting"/> on the view model, shows the view and completes with
        /// the result passed to <see cref="Popup.CloseAsync"/> once the popup is closed.
        /// </summary>
        Task<object?> ShowPopupAsync<TViewModel>(Action<TViewModel> onPresenting, CancellationToken token = default)
            where TViewModel : class;
    }
}

namespace CommunityToolkit.Maui.Views
{
    /// <summary>Base class of a popup view: a plain ContentView that the popup service shows.</summary>
    public class Popup : ContentView
    {
        private TaskCompletionSource<object?>? _closed;
        private Page? _host;

        internal void Shown(Page host, TaskCompletionSource<object?> closed)
        {
            _host = host;
            _closed = closed;
        }

        /// <summary>Closes the popup: pops its modal page and completes the shown task with <paramref name="result"/>.</summary>
        public async Task CloseAsync(object? result = null)
        {
            var host = _host;
            var closed = _closed;
            _host = null;
            _closed = null;
            if (host == null) return;

            var navigation = host.Navigation;
            if (navigation.ModalStack.Count > 0 && navigation.ModalStack[^1] == host)
                await navigation.PopModalAsync();
            closed?.TrySetResult(result);
        }
    }
}

namespace CommunityToolkit.Maui
{
    /// <summary>Records which popup view a view model is shown with (one per AddTransientPopup call).</summary>
    internal sealed record PopupRegistration(Type ViewModelType, Type ViewType);

    /// <summary>The popup service registered by <see cref="AppBuilderExtensions.UseMauiCommunityToolkit"/>.</summary>
    public class PopupService : IPopupService
    {
        private readonly IServiceProvider _services;

        public PopupService(IServiceProvider services)
        {
            _services = services;
        }

        public async Task<object?> ShowPopupAsync<TViewModel>(Action<TViewModel> onPresenting, CancellationToken token = default)
            where TViewModel : class
        {
            token.ThrowIfCancellationRequested();

            var registration = _services.GetServices<PopupRegistration>().LastOrDefault(r => r.ViewModelType == typeof(TViewModel))
                ?? throw new InvalidOperationException($"No popup view is registered for {typeof(TViewModel)}; call AddTransientPopup first.");
            var viewModel = _services.GetRequiredService<TViewModel>();
            var popup = (Popup)_services.GetRequiredService(registration.ViewType);

            popup.BindingContext = viewModel;
            onPresenting(viewModel);

            var host = new ContentPage { Content = popup };
            var closed = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
            popup.Shown(host, closed);

            var page = Application.Current?.Windows.FirstOrDefault()?.Page
                ?? throw new InvalidOperationException("There is no window with a page to show the popup on.");
            await page.Navigation.PushModalAsync(host);

            using (token.Register(() => _ = popup.CloseAsync()))
            {
                var result = await closed.Task;
                token.ThrowIfCancellationRequested();
                return result;
            }
        }
    }

    public static class AppBuilderExtensions
    {
        /// <summary>Registers the toolkit's services (the popup service).</summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<IPopupService, PopupService>();
            return builder;
        }
    }

    public static class ServiceCollectionExtensions
    {
        /// <summary>Registers a popup view and its view model (both transient) and pairs them for the popup service.</summary>
        public static IServiceCollection AddTransientPopup<TPopupView, TPopupViewModel>(this IServiceCollection services)
            where TPopupView : Popup
            where TPopupViewModel : class
        {
            services.AddTransient<TPopupView>();
            services.AddTransient<TPopupViewModel>();
            services.AddSingleton(new PopupRegistration(typeof(TPopupViewModel), typeof(TPopupView)));
            return services;
        }
    }
}
