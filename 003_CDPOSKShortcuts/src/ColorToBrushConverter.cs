/*
 * WPF binding converter that wraps a bound Color in a new SolidColorBrush; converting back throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace CDPOSKShortcuts
{
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each call makes a new brush; a null value throws NullReferenceException on unboxing,
            // and any non-Color value throws InvalidCastException.
            return new SolidColorBrush((Color)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
