/*
 * Maps a DOUTOPTIONS value to a solid brush: gray, dark red, dark green or medium blue for the
 * four members it handles, and null for any other value. ConvertBack returns null.
 */
namespace umsr_port.converter
{
  using System;
  using System.Windows;
  using System.Windows.Data;
  using System.Windows.Markup;
  using System.Windows.Media;
  using umsr_port.system;

  public class DOUTOptionsToColorConverter : MarkupExtension, IValueConverter
  {
    public DOUTOptionsToColorConverter()
    {
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      switch ((DOUTOPTIONS)value)
      {
        case DOUTOPTIONS.unverändert:
          return new SolidColorBrush(Colors.Gray);
        case DOUTOPTIONS.löschen:
          return new SolidColorBrush(Colors.DarkRed);
        case DOUTOPTIONS.setzen:
          return new SolidColorBrush(Colors.DarkGreen);
        case DOUTOPTIONS.negieren:
          return new SolidColorBrush(Colors.MediumBlue);

        default:
          return null;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }

    /// <summary>
    /// Returning the instance itself lets XAML use the converter inline as a markup extension,
    /// without declaring it as a resource.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      return this;
    }
  }
}
