/*
 * Shows an element when the bound block id, which must be a boxed byte, is below
 * pmBlockFactory.MAX_UMSRBLOCK_COUNT, and collapses it otherwise; ConvertBack returns null.
 */
namespace umsr_port.converter
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class ConfigBlockToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((byte)value < pmBlockFactory.MAX_UMSRBLOCK_COUNT)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
