/*
 * Static helpers connect the page's bindings to a MainPageViewModel. Each Get...Binding method
 * reads one view-model member and returns it with a flag. Each Set... method writes a two-way
 * value back, and each ...Source method returns the object whose changes a binding watches, which
 * is always the view model passed in. The members cover the file and pattern commands, their
 * selections, upload progress, the two device commands, and whether the file or pattern
 * initialization task is still running. No state is kept here; every value is read from or written
 * to the view model argument.
 */
using ObnoZaDemo.Utils;
using ObnoZaDemo.ViewModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Shapes;
using System.Collections.ObjectModel;

namespace ObnoZaDemo.Pages;

public partial class MainPageNew : ContentPage
{
    /// <summary>
    /// InitializeComponent runs first so the page's elements exist; this constructor sets no
    /// BindingContext itself.
    /// </summary>
    public MainPageNew()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The bool reports whether a value was read. A null view model yields default, a null command
    /// paired with false, which keeps "no source" apart from a command that is itself null.
    /// </summary>
    private static (IAsyncRelayCommand, bool) GetViewFileCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.ViewFileCommand, true);
        return default;
    }

    /// <summary>
    /// The view model is returned rather than the command, so the watched object is the one that
    /// owns the property.
    /// </summary>
    private static object ViewFileCommandSource(MainPageViewModel viewModel) => viewModel;

    private static (IAsyncRelayCommand, bool) GetAddFileCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.AddFileCommand, true);
        return default;
    }

    private static object AddFileCommandSource(MainPageViewModel viewModel) => viewModel;

    private static (IAsyncRelayCommand, bool) GetRemoveFileCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.RemoveFileCommand, true);
        return default;
    }

    private static object RemoveFileCommandSource(MainPageViewModel viewModel) => viewModel;

    /// <summary>
    /// With a null view model the result is (0.0, false), so a progress of 0 means something only
    /// when the flag is true.
    /// </summary>
    private static (double, bool) GetFileUploadProgressBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.FileUploadProgress, true);
        return default;
    }

    /// <summary>
    /// Writes are dropped when there is no view model, matching the getter's null handling.
    /// </summary>
    private static void SetFileUploadProgress(MainPageViewModel viewModel, double value)
    {
        if (viewModel != null)
            viewModel.FileUploadProgress = value;
    }

    private static object FileUploadProgressSource(MainPageViewModel viewModel) => viewModel;

    /// <summary>
    /// Two levels can be null, the view model and its FileInitTask, and either gives (false,
    /// false). Otherwise the flag is true and the value is the task's IsNotCompleted, so a task
    /// still running gives (true, true).
    /// </summary>
    private static (bool, bool) GetFileInitTaskActiveBinding(MainPageViewModel viewModel)
    {
        var task = viewModel?.FileInitTask;
        if (task != null)
            return (task.IsNotCompleted, true);
        return default;
    }

    private static object FileInitTaskSource(MainPageViewModel viewModel) => viewModel;

    /// <summary>
    /// Returns the task object itself rather than its IsNotCompleted state, the middle step on the
    /// path from the view model to that property.
    /// </summary>
    private static object GetFileInitTaskValue(MainPageViewModel viewModel) => viewModel.FileInitTask;

    /// <summary>
    /// The collection instance is returned as is. Item additions and removals surface through the
    /// collection's own change events, while replacing the whole collection is a change on the view
    /// model.
    /// </summary>
    private static (ObservableCollection<FileWithPreview>, bool) GetFilesBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.Files, true);
        return default;
    }

    private static object FilesSource(MainPageViewModel viewModel) => viewModel;

    private static (FileWithPreview, bool) GetSelectedFileBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.SelectedFile, true);
        return default;
    }

    /// <summary>
    /// The selection is written back as given, null included.
    /// </summary>
    private static void SetSelectedFile(MainPageViewModel viewModel, FileWithPreview value)
    {
        if (viewModel != null)
            viewModel.SelectedFile = value;
    }

    private static object SelectedFileSource(MainPageViewModel viewModel) => viewModel;

    /// <summary>
    /// Computes the same result as GetFileInitTaskActiveBinding from the same task. The two sets of
    /// methods serve separate bindings to one task.
    /// </summary>
    private static (bool, bool) GetFileInitTaskPendingBinding(MainPageViewModel viewModel)
    {
        var task = viewModel?.FileInitTask;
        if (task != null)
            return (task.IsNotCompleted, true);
        return default;
    }

    private static object FileInitTaskPendingSource(MainPageViewModel viewModel) => viewModel;

    private static object GetFileInitTaskPendingValue(MainPageViewModel viewModel) => viewModel.FileInitTask;

    private static (IAsyncRelayCommand, bool) GetUploadPatternCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.UploadPatternCommand, true);
        return default;
    }

    private static object UploadPatternCommandSource(MainPageViewModel viewModel) => viewModel;

    private static (IAsyncRelayCommand, bool) GetLoadPatternCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.LoadPatternCommand, true);
        return default;
    }

    private static object LoadPatternCommandSource(MainPageViewModel viewModel) => viewModel;

    private static (IAsyncRelayCommand, bool) GetAddPatternLineCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.AddPatternLineCommand, true);
        return default;
    }

    private static object AddPatternLineCommandSource(MainPageViewModel viewModel) => viewModel;

    private static (IAsyncRelayCommand, bool) GetRemovePatternLineCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.RemovePatternLineCommand, true);
        return default;
    }

    private static object RemovePatternLineCommandSource(MainPageViewModel viewModel) => viewModel;

    /// <summary>
    /// Same two-step null handling as the file task, applied to PatternInitTask: no view model or
    /// no task gives (false, false).
    /// </summary>
    private static (bool, bool) GetPatternInitTaskActiveBinding(MainPageViewModel viewModel)
    {
        var task = viewModel?.PatternInitTask;
        if (task != null)
            return (task.IsNotCompleted, true);
        return default;
    }

    private static object PatternInitTaskSource(MainPageViewModel viewModel) => viewModel;

    private static object GetPatternInitTaskValue(MainPageViewModel viewModel) => viewModel.PatternInitTask;

    private static (ObservableCollection<DisplayPatternLine>, bool) GetPatternBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.Pattern, true);
        return default;
    }

    private static object PatternSource(MainPageViewModel viewModel) => viewModel;

    private static (DisplayPatternLine, bool) GetSelectedPatternLineBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.SelectedPatternLine, true);
        return default;
    }

    /// <summary>
    /// Pattern-line selection is written back like SelectedFile; a null view model drops the value.
    /// </summary>
    private static void SetSelectedPatternLine(MainPageViewModel viewModel, DisplayPatternLine value)
    {
        if (viewModel != null)
            viewModel.SelectedPatternLine = value;
    }

    private static object SelectedPatternLineSource(MainPageViewModel viewModel) => viewModel;

    /// <summary>
    /// Mirrors GetPatternInitTaskActiveBinding exactly, reading the same PatternInitTask.
    /// </summary>
    private static (bool, bool) GetPatternInitTaskPendingBinding(MainPageViewModel viewModel)
    {
        var task = viewModel?.PatternInitTask;
        if (task != null)
            return (task.IsNotCompleted, true);
        return default;
    }

    private static object PatternInitTaskPendingSource(MainPageViewModel viewModel) => viewModel;

    private static object GetPatternInitTaskPendingValue(MainPageViewModel viewModel) => viewModel.PatternInitTask;

    /// <summary>
    /// The device commands follow the same shape as the file and pattern commands: a null view
    /// model yields (null, false).
    /// </summary>
    private static (IAsyncRelayCommand, bool) GetRestartDeviceCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.RestartDeviceCommand, true);
        return default;
    }

    private static object RestartDeviceCommandSource(MainPageViewModel viewModel) => viewModel;

    private static (IAsyncRelayCommand, bool) GetFormatDeviceCommandBinding(MainPageViewModel viewModel)
    {
        if (viewModel != null)
            return (viewModel.FormatDeviceCommand, true);
        return default;
    }

    private static object FormatDeviceCommandSource(MainPageViewModel viewModel) => viewModel;
}
