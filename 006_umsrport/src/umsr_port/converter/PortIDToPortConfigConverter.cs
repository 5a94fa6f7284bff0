/*
 * Implements IValueConverter with both directions returning null, so a binding through this
 * converter always receives null, whatever value is bound.
 */
namespace umsr_port.converter
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using static umsr_port.umsr_data;
    using umsr_port.system;

    public class PortIDToPortConfigConverter : IValueConverter
    {
        public PortIDToPortConfigConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
