/*
 * Page that receives its view model through the constructor and binds to it.
 */
namespace ObnoZaDemo.Pages;

public partial class ConnectionPage : ContentPage
{
    public ConnectionPage(ViewModel.ConnectionPageViewModel viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }
}
