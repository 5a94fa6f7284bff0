/*
 * Turns a bound value into true when it is non-null and false when it is null; converting back
 * returns null.
 */
namespace umsr_port.converter
{
  using System;
  using System.Windows;
  using System.Windows.Data;

  public class NotNullToBoolConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return value != null ;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }
}
