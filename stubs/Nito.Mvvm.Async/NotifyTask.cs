// Stand-in for the Nito.Mvvm.Async package, which is not served here: only the members the demo
// calls. NotifyTask watches a task and raises PropertyChanged for the members that change when it
// ends, on the thread that completes the task (no SynchronizationContext is captured).

using System.ComponentModel;

namespace Nito.Mvvm;

/// <summary>A bindable view of a task without a result.</summary>
public sealed class NotifyTask : INotifyPropertyChanged
{
    private NotifyTask(Task task)
    {
        Task = task;
        TaskCompleted = Watch(task, () => Raise(PropertyChanged, this, nameof(IsNotCompleted)));
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>The task being watched.</summary>
    public Task Task { get; }

    /// <summary>Completes when <see cref="Task"/> ends, whichever way; never faults.</summary>
    public Task TaskCompleted { get; }

    public bool IsNotCompleted => !Task.IsCompleted;

    public static NotifyTask Create(Task task) => new(task);

    public static NotifyTask Create(Func<Task> asyncAction) => new(asyncAction());

    public static NotifyTask<TResult> Create<TResult>(Task<TResult> task, TResult defaultResult = default!)
        => new(task, defaultResult);

    public static NotifyTask<TResult> Create<TResult>(Func<Task<TResult>> asyncAction, TResult defaultResult = default!)
        => new(asyncAction(), defaultResult);

    /// <summary>Runs <paramref name="onEnded"/> when the task ends, inline on the completing thread.</summary>
    internal static Task Watch(Task task, Action onEnded)
        => task.ContinueWith(_ => onEnded(), CancellationToken.None,
            TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);

    internal static void Raise(PropertyChangedEventHandler? handler, object sender, params string[] names)
    {
        foreach (var name in names)
            handler?.Invoke(sender, new PropertyChangedEventArgs(name));
    }
}

/// <summary>A bindable view of a task with a result.</summary>
public sealed class NotifyTask<TResult> : INotifyPropertyChanged
{
    private readonly TResult _defaultResult;

    internal NotifyTask(Task<TResult> task, TResult defaultResult)
    {
        _defaultResult = defaultResult;
        Task = task;
        TaskCompleted = NotifyTask.Watch(task,
            () => NotifyTask.Raise(PropertyChanged, this, nameof(IsNotCompleted), nameof(Result)));
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>The task being watched.</summary>
    public Task<TResult> Task { get; }

    /// <summary>Completes when <see cref="Task"/> ends, whichever way; never faults.</summary>
    public Task TaskCompleted { get; }

    /// <summary>The task's result once it has completed successfully; until then (or on failure) the default result.</summary>
    public TResult Result => Task.Status == TaskStatus.RanToCompletion ? Task.Result : _defaultResult;

    public bool IsNotCompleted => !Task.IsCompleted;
}
