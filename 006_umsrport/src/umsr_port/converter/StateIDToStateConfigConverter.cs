/*
 * Looks up the StateConfig in MainPMSystem.StateList for a bound state id, given as an int or a
 * numeric string, and turns a selected StateConfig back into its Id.
 */
namespace umsr_port.converter
{
  using System;
  using System.Windows;
  using System.Windows.Data;
  using static umsr_port.umsr_data;
  using umsr_port.system;

  public class StateIDToStateConfigConverter : IValueConverter
  {
    public StateIDToStateConfigConverter()
    {
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      int stateid=0;
      if(value is int)
        stateid = (int)value;
      else if (value is string)
        Int32.TryParse((string)value, out stateid);
      if (MainPMSystem.StateList == null || MainPMSystem.StateList.Count == 0)
      {
        return null;
      }
      // The id is clamped to 0-15 before indexing, so 20 selects entry 15, and any value of
      // another type selects entry 0; the list must hold an entry at the clamped index.
      if (stateid > 15)
      {
        stateid = 15;
      }
      if (stateid < 0)
      {
        stateid = 0;
      }
      return MainPMSystem.StateList[stateid];
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return (value as StateConfig).Id ;
    }
  }

}
