/*
 * Shows one bit of a byte, which is bound as a decimal string, as a boolean; the converter
 * parameter gives the bit number. ConvertBack sets or clears that bit in the byte stored by the
 * latest Convert call and returns the new byte.
 */
namespace umsr_port.converter
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class BitPosToBooleanConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Holds the byte parsed by the last Convert call, which ConvertBack then edits and
        /// returns; if Convert has not run yet on this instance, the bit is applied to 0.
        /// </summary>
        byte origin;
        public BitPosToBooleanConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var str = value as string;
            if (str == null)
            {
                return "";
            }
            byte val = 0;
            byte.TryParse(str, out val);
            origin = val;
            int bit = 0;
            if (parameter != null)
            {
                int.TryParse(parameter.ToString(), out bit);
            }
            // Example: value "10" with parameter 1 gives 10 & 2 = 2, so true; with parameter 0 it
            // gives 10 & 1 = 0, so false.
            return ((val & (1 << bit)) != 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int bit = 0;
            if (parameter != null)
            {
                int.TryParse(parameter.ToString(), out bit);
            }
            bool setbit = false;
            if (value != null)
            {
                bool.TryParse(value.ToString(), out setbit);
            }
            if (setbit)
            { // Bit setzen
                origin = (byte)(origin | (1 << bit));
            }
            else
            {
                origin = (byte)(origin & ~(1 << bit));
            }
            
            return origin;
        }
    }
}
