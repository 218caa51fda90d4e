/*
 * Holds the text shown by the error popup, taken from the string parameter supplied when the popup
 * is presented.
 */
using ObnoZaDemo.Utils;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ObnoZaDemo.ViewModel;

public partial class ErrorPopupViewModel : ViewModelWithParam<string>
{
    public override void InitParameters(string navigationParameter)
    {
        Message = navigationParameter;
    }

    [ObservableProperty]
    private string _message = "";
}
