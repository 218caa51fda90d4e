namespace ObnoZaDemo.ViewModel;

/// <summary>
/// A picture on the device: its name and size, and a preview of it.
/// </summary>
public class FileWithPreview(string name, long size, ImageSource preview) : FileListItem(name)
{
    public long Size => size;

    public ImageSource Preview => preview;
}
