/*
 * Treats a bound string of byte numbers separated by underscores as a list, and exposes one entry
 * of it for editing; the converter parameter chooses the entry. The parsed list and its source
 * string stay on the instance between calls, and ConvertBack writes the edited entry into that
 * cached list and rebuilds the whole string from it.
 */
namespace umsr_port.converter
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Data;

  public class ByteArrayParameterConverter : DependencyObject, IValueConverter
  {
    public ByteArrayParameterConverter()
    {
    }

    public bool Index { get; set; }
    public string uPar { get; set; }

    public List<byte> Wert { get; set; }

    private string quelle;

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      string wert = value as string;
      if (wert == null)
      {
        return "";
      }
      // The list is parsed on the first call and cached; it is parsed again whenever the source
      // string changes.
      if (this.Wert == null || this.quelle != wert)
      {
        this.quelle = wert;
        this.Wert = new List<byte>();
        foreach (var item in wert.Split('_'))
        {
          if (item.Length > 0)
          {
            byte bval = 0;
            // An item that is not a byte number, such as "300" or "x", is stored as 0 rather than
            // dropped, so the positions of later entries do not shift.
            byte.TryParse(item, out bval);
            this.Wert.Add(bval);
          }
        }
      }
      if (this.Wert.Count == 0)
      {
        return 0;
      }
      int index_ = 0;
      if (parameter != null)
      {
        int.TryParse(parameter.ToString(), out index_);
      }
      // An index past the end is clamped to the last entry. For "5_7_" with parameter 4, the list
      // is 5, 7 and "7" is returned.
      if (this.Wert.Count <= index_)
      {
        index_ = this.Wert.Count - 1;
      }
      return Wert[index_].ToString();
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      int index_ = 0;
      if (parameter != null)
      {
        int.TryParse(parameter.ToString(), out index_);
      }
      byte byte_ = 0;
      if (value != null)
      {
        byte.TryParse(value.ToString(), out byte_);
      }
      if (this.Wert != null && Wert.Count > index_)
      {
        Wert[index_] = byte_;
      }
      string res = "";
      if (this.Wert != null)
      {
        foreach (byte item in this.Wert)
        {
          // Every entry is followed by an underscore, for example "5_9_"; Convert skips the empty
          // item that the trailing underscore produces.
          res += item.ToString() + "_";
        }
      }
      
      return res;
    }
  }
}
