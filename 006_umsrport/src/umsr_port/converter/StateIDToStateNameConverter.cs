/*
 * Shows the Name of the state in MainPMSystem.StateList at the bound id; the id must be a boxed
 * byte or int, and it is clamped to 0-15.
 */
namespace umsr_port.converter
{
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Data;
  using static umsr_port.umsr_data;
  using umsr_port.system;

  public class StateIDToStateNameConverter : IValueConverter
  {
    public StateIDToStateNameConverter()
    {
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      int stateid = 0;
      if (value is byte)
        stateid = (byte)value;
      else
        stateid = (int)value;
      if (stateid > 15)
      {
        stateid = 15;
      }
      if (stateid < 0)
      {
        stateid = 0;
      }
      // An empty or missing state list yields no value until the states are loaded.
      var state = MainPMSystem.StateList?.ElementAtOrDefault(stateid);
      // Returning DependencyProperty.UnsetValue makes the binding fall back to its FallbackValue
      // instead of showing null; this also happens when the clamped id is beyond the end of the
      // list.
      if (state == null)
        return DependencyProperty.UnsetValue;
      return state.Name;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }

}
