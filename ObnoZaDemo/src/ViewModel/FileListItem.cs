/*
 * Wraps a single file name for display in a list; the name is set once at construction.
 */
namespace ObnoZaDemo.ViewModel;

public class FileListItem
{
    public FileListItem(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
}
