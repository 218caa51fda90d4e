namespace ObnoZaDemo;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }
}
