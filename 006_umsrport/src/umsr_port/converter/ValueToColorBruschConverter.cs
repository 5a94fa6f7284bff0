using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace umsr_port.converter
{
    /// <summary>
    /// Heat-map background: a number's place between min and max gives a brush from white (min)
    /// to light red (max). Values outside are clamped; a value that is no number gets no brush.
    /// </summary>
    public class ValueToColorBruschConverter : IValueConverter
    {
        public double min { get; set; }
        public double max { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double v;
            try
            {
                v = System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
            if (double.IsNaN(v))
                return DependencyProperty.UnsetValue;
            double r = max > min ? (v - min) / (max - min) : 0;
            r = Math.Max(0, Math.Min(1, r));
            byte gb = (byte)(255 - 155 * r);
            return new SolidColorBrush(Color.FromRgb(255, gb, gb));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
