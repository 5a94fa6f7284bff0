/*
 * Converts a byte operator code into its FBOperator member for display, and converts the name of a
 * selected member back into its integer code.
 */
namespace umsr_port.converter
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using umsr_port.system;

    public class FBOperatorToCodeConverter : IValueConverter
    {
        public FBOperatorToCodeConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var valuebyte = (byte)value;

            // A byte that matches no defined FBOperator member is shown as FBOperator.keine, never
            // as an undefined enum value.
            if (Enum.IsDefined(typeof(FBOperator), (int)valuebyte))
            { // Enum Wert vorhanden
                return (FBOperator)valuebyte;
            }
            return FBOperator.keine;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var valuestr = value.ToString();
            FBOperator resultcode = FBOperator.keine;
            // Enum.TryParse also accepts numeric strings; a string it cannot parse writes back 0.
            if (Enum.TryParse<FBOperator>(valuestr, out resultcode))
            {
                return (int)resultcode;
            }
            else
            {
                return 0;
            }
        }
    }
}
