using CommunityToolkit.Maui.Views;

namespace ObnoZaDemo.Pages;

public partial class ErrorPopup : Popup
{
    public ErrorPopup()
    {
        InitializeComponent();
    }
}
