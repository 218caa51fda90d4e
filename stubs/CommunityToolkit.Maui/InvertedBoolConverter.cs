// Stand-in for the CommunityToolkit.Maui package, which is not served here: only the members the
// demo calls (the converter used by ConnectionPage.xaml through the toolkit's XML namespace).

using System.Globalization;

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>Turns a bool into its opposite, both ways.</summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is bool b ? !b : throw new ArgumentException("InvertedBoolConverter expects a bool.", nameof(value));

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => Convert(value, targetType, parameter, culture);
    }
}
