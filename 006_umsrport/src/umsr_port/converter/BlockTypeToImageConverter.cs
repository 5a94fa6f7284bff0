namespace umsr_port.converter
{
  using System;
  using System.Windows.Data;
  using System.Windows.Markup;

  /// <summary>
  /// Block function to its icon, the symbol pmBlockFactory gives the function without a sub
  /// function; like TypeToImageConverter it can be used directly in markup.
  /// </summary>
  public class BlockTypeToImageConverter : MarkupExtension, IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value == null)
        return null;
      return pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)System.Convert.ToInt32(value), 0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      return this;
    }
  }
}
