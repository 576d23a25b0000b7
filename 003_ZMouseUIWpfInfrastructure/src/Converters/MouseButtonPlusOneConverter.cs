using System;
using System.Globalization;

namespace ZMouseUI.WpfInfrastructure.Converters
{
    /// <summary>
    /// Shows a zero-based mouse button index one-based: 0 becomes "1", 3 becomes "4".
    /// </summary>
    public class MouseButtonPlusOneConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (System.Convert.ToInt32(value, culture) + 1).ToString(culture);
        }
    }
}
