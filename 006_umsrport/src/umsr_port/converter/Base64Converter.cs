/*
 * Decodes a bound Base64 string into UTF-8 text for display, and encodes edited text back to
 * Base64 when the binding writes to its source.
 */
namespace umsr_port.converter
{
    using System;
    using System.Windows.Data;

    public class Base64Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            string base64string = value as string;
            // Strings shorter than four characters yield null and are not decoded, because four
            // characters is the size of one Base64 group.
            if (base64string == null || base64string.Length < 4)
            {
                return null;
            }

            try
            {
                // Check to see if valid base64 string and decode
                byte[] raw = System.Convert.FromBase64String(base64string);
                return System.Text.Encoding.UTF8.GetString(raw, 0, raw.Length);
            }
            catch (Exception)
            {
                // Malformed Base64 or any other decode failure returns a fixed placeholder, so the
                // binding does not receive an exception.
                return "??????";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            string stringvalue = value as string;
            if (stringvalue == null)
            {
                return null;
            }
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(stringvalue));
        }
    }
}
