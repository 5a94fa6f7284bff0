/*
 * Shows the calibration rows from ATMCalibrationDataList.getInstance() in a data grid once the
 * window loads, and calls Save on the object returned by that same call as the window closes.
 */
using System.Windows.Controls;
using static umsr_port.system.ATMCalibrationDataList;

namespace umsr_port.Controls
{
    /// <summary>
    /// ATM90e36CalibrationValueWindow.xaml
    /// </summary>
    public partial class ATM90e36CalibrationValueWindow : System.Windows.Window
    {
        public ATM90e36CalibrationValueWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.aTMCalibrationDSDataGrid.ItemsSource = system.ATMCalibrationDataList.getInstance().dadalist;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Save runs each time Closing fires; e.Cancel is left unset, so the window still
            // closes afterwards.
            system.ATMCalibrationDataList.getInstance().Save();
        }

    }
}
