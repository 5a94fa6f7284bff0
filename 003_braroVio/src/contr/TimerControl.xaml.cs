/*
 * Code-behind for the timer view: its write button sends the bound umsr_TimeService to the device
 * through Write, and the tab and load handlers only check for design mode.
 */
using System.Windows;
using System.Windows.Controls;

namespace braroVio.contr
{
    /// <summary>
    /// Interaction logic for TimerControl.xaml
    /// </summary>
    public partial class TimerControl : UserControl
    {

        public TimerControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Any sender that is not a Button, or whose DataContext is not a umsr_TimeService, is
        /// ignored.
        /// </summary>
        private void WriteConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button) is Button b)
                if (b.DataContext is umsr_port.system.umsr_TimeService c)
                    c.Write();
        }

        private void MainTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;
        }
    }
}
