using System.Windows;
using umsr_port;

namespace braroVio
{
  /// <summary>
  /// The RFID card list of the device (pmSystem.RFIDDataList, CONF/rfid.xml): shown, edited and
  /// written back.
  /// </summary>
  public partial class RFIDDataListWindow : Window
  {
    public RFIDDataListWindow()
    {
      InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      if (umsr_data.MainPMSystem == null || umsr_data.MainPMSystem.RFIDDataList == null)
        return;
      RFIDDataGrid.ItemsSource = umsr_data.MainPMSystem.RFIDDataList.rfidlist;
    }

    private void SaveBtn_Click(object sender, RoutedEventArgs e)
    {
      if (umsr_data.MainPMSystem == null || umsr_data.MainPMSystem.RFIDDataList == null)
        return;
      umsr_data.MainPMSystem.RFIDDataList.Save();
    }
  }
}
