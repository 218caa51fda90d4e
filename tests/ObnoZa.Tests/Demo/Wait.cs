/*
 * Turns a condition over an object that raises property changes into an awaitable task with a
 * ten-second limit.
 */
using System.ComponentModel;

namespace ObnoZa.Tests.Demo;

public static class Wait
{
    /// <summary>
    /// Completes once a property change of the source makes the condition true.
    /// </summary>
    public static Task Until(INotifyPropertyChanged source, Func<bool> condition)
    {
        var reached = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        void Check(object? sender, PropertyChangedEventArgs args)
        {
            if (condition()) reached.TrySetResult();
        }

        source.PropertyChanged += Check;
        // Tests once at the start, so a condition that is already true completes without waiting
        // for a change.
        Check(null, new PropertyChangedEventArgs(null));
        return reached.Task.WaitAsync(TimeSpan.FromSeconds(10)).ContinueWith(task =>
        {
            // The handler is removed whether the wait succeeded or timed out, and GetResult then
            // rethrows any timeout to the caller.
            source.PropertyChanged -= Check;
            task.GetAwaiter().GetResult();
        });
    }
}
