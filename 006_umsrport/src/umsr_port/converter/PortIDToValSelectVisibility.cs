/*
 * Computes a visibility from a bound byte port id, handling the value 255 apart from all other
 * ids. Reverse swaps which of the two cases is shown, and Collapse picks Collapsed rather than
 * Hidden for the case that is not shown.
 */
namespace umsr_port.converter
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class PortIDToValSelectVisibility : IValueConverter
    {
        public bool Collapse { get; set; }
        public bool Reverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // Example: id 12 with Reverse false is Visible. With Reverse true and Collapse
                // false it is Hidden, so it still takes up layout space.
                if ((byte)value != 255)
                {
                    if (this.Reverse) // reverse
                    {
                        return this.Collapse ? Visibility.Collapsed : Visibility.Hidden;
                    }
                    else
                    {
                        return Visibility.Visible;
                    }
                }
                else
                {
                    if (this.Reverse) // reverse
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return this.Collapse ? Visibility.Collapsed : Visibility.Hidden;
                    }
                }
            }

            // A null value is always collapsed, whatever Reverse and Collapse are set to.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
