using System;
using System.Windows.Data;
using System.Windows.Media;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// A Color becomes a SolidColorBrush of that colour (colour swatches of the panel editor).
    /// </summary>
    public class ColorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Color)
                return new SolidColorBrush((Color)value);
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SolidColorBrush b = value as SolidColorBrush;
            return b != null ? b.Color : Colors.Transparent;
        }
    }
}
