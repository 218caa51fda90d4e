namespace ObnoZa.Tests.Demo;

/// <summary>
/// The platform's file picker: hands in the file a test chose, or nothing.
/// </summary>
public class PickerStandIn(string? path) : IFilePicker
{
    public Task<FileResult?> PickAsync(PickOptions? options = null) =>
        Task.FromResult(path == null ? null : new FileResult(path));

    public Task<IEnumerable<FileResult?>> PickMultipleAsync(PickOptions? options = null) =>
        throw new NotSupportedException();
}
