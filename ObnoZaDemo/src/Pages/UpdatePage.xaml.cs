/*
 * Builds a XAML page whose bindings read from the view model passed to the constructor.
 */
using ObnoZaDemo.Utils;
using ObnoZaDemo.ViewModel;
using Maui.Skeleton;

namespace ObnoZaDemo.Pages;

public partial class UpdatePage : ContentPage
{

    public UpdatePage(UpdatePageViewModel viewModel)
    {
        // Assigned before InitializeComponent, so the XAML elements find the view model as they
        // are created.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
