/*
 * When the control loads, it binds itself to the status object of the shared main system. If
 * either the system or its status is not available yet, the data context is left unchanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace umsr_port.Controls
{
    /// <summary>
    /// Interaktionslogik für StateLineControl.xaml
    /// </summary>
    public partial class StateLineControl : UserControl
    {
        public StateLineControl()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (umsr_data.MainPMSystem == null || umsr_data.MainPMSystem.systemstatus == null)
                return;
            this.DataContext = umsr_data.MainPMSystem.systemstatus;
        }
    }
}
