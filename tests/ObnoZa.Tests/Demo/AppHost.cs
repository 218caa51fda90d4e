using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using ObnoZaDemo;

namespace ObnoZa.Tests.Demo;

/// <summary>
/// The platform's part of the headless demo tests: a dispatcher that runs work where it is asked
/// for, and the app that MauiProgram builds, with its window and shell.
/// </summary>
public static class AppHost
{
    private static readonly Lazy<MauiApp> LazyApp = new(() =>
    {
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        var app = MauiProgram.CreateMauiApp();
        var window = app.Services.GetRequiredService<IApplication>().CreateWindow(null);
        // A platform's window handler carries the app's services; the shell creates pages from them.
        var handler = new WindowHandler();
        handler.SetMauiContext(new MauiContext(app.Services));
        window.Handler = handler;
        return app;
    });

    public static IServiceProvider Services => LazyApp.Value.Services;

    /// <summary>
    /// Realizes the page the app's shell has navigated to, as a platform would.
    /// </summary>
    public static Page ShownPage()
    {
        ((IShellContentController)Shell.Current.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        return Shell.Current.CurrentPage;
    }

    private class WindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow>())
    {
        protected override object CreatePlatformElement() => new();
    }

    private class InlineDispatcherProvider : IDispatcherProvider
    {
        private readonly InlineDispatcher _dispatcher = new();

        public IDispatcher GetForCurrentThread() => _dispatcher;
    }

    private class InlineDispatcher : IDispatcher
    {
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action) => throw new NotSupportedException();

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    }
}
