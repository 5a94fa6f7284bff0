using System;
using System.Globalization;
using System.Windows.Data;

namespace umsr_port.converter
{
    /// <summary>
    /// The device's time code: seconds since 1.1.2000, 0:0:0 (uMSRCommandList). As a value
    /// converter it shows a time code cell as date and time.
    /// </summary>
    public class uMSRTimeCodeConverter : IValueConverter
    {
        private static readonly DateTime TimeCodeStart = new DateTime(2000, 1, 1, 0, 0, 0);

        public DateTime GetDateTimeFromUMSRTimeCode(long timecode)
        {
            return TimeCodeStart.AddSeconds(timecode);
        }

        public uint DateTimeToTimecode(DateTime dt)
        {
            return (uint)(dt - TimeCodeStart).TotalSeconds;
        }

        /// <summary>
        /// Display text of a time code the device answers as decimal text; text that is no number
        /// is returned as it is.
        /// </summary>
        public string GetTextFromStrTimeCode(string timecode)
        {
            long tc;
            if (timecode == null || !long.TryParse(timecode.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out tc))
                return timecode;
            return GetDateTimeFromUMSRTimeCode(tc).ToString();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DBNull.Value)
                return null;
            return GetDateTimeFromUMSRTimeCode(System.Convert.ToInt64(value, CultureInfo.InvariantCulture)).ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
