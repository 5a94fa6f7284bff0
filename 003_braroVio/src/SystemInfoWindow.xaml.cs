using System.Collections.Generic;
using System.Linq;
using System.Windows;
using umsr_port;
using umsr_port.system;

namespace braroVio
{
  /// <summary>
  /// The system information of the connected device (the library's SystemInfo), one row per value.
  /// </summary>
  public partial class SystemInfoWindow : Window
  {
    public SystemInfoWindow()
    {
      InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      if (umsr_data.MainPMSystem == null)
        return;
      SystemInfo info = new SystemInfo(umsr_data.MainPMSystem);
      InfoGrid.ItemsSource = typeof(SystemInfo).GetProperties()
        .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(info))).ToList();
    }
  }
}
