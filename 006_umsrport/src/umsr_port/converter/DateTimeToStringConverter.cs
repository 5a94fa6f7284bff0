/*
 * Formats a bound DateTime as the date, the time, or both, chosen by the time and date flags; the
 * constructor sets both flags to true, so both parts show by default.
 */
namespace umsr_port.converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    public class DateTimeToStringConverter : IValueConverter
    {
        System.Globalization.CultureInfo arSA = new System.Globalization.CultureInfo("de-De");

        public DateTimeToStringConverter()
        {
            this.time = true;
            this.date = true;
        }

        public bool time { get; set; }
        public bool date { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime date = (DateTime)value;
            // This check comes first, so if both flags are false the date-only format is used.
            if (!this.time)
            {
                return date.ToString("dd.MMM.yyyy");
            }
            if (!this.date)
            {
                return date.ToString("HH:mm:ss");
            }
            return date.ToString("dd.MMM.yyyy  HH:mm:ss");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
