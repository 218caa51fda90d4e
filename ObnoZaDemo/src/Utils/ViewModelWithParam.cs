using CommunityToolkit.Mvvm.ComponentModel;

namespace ObnoZaDemo.Utils;

/// <summary>
/// A view model that takes one navigation parameter, handed over by Shell navigation or a popup.
/// </summary>
public abstract class ViewModelWithParam<T> : ObservableObject, IQueryAttributable
{
    private const string ParameterKey = "Parameter";

    public static Dictionary<string, object> CreateParameters(T parameter) => new() { [ParameterKey] = parameter! };

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue(ParameterKey, out var parameter) && parameter is T navigationParameter)
            InitParameters(navigationParameter);
    }

    public abstract void InitParameters(T navigationParameter);
}
