/*
 * Shows the entries of the shared Logging instance, with buttons to clear them, save them to a
 * text file and expand or collapse the panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace umsr_port
{
    /// <summary>
    /// LogUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class LogUserControl : UserControl
    {
        public LogUserControl()
        {
            InitializeComponent();
            // In the designer the Logging singleton is left untouched, so the control renders
            // without data.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                LogEntrysLB.ItemsSource = Logging.getInstance().LogData;
                LoggingStateUpdateBtn.DataContext = Logging.getInstance();
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void ClearLoggingBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clears the shared collection itself, so every view bound to it is emptied.
            Logging.getInstance().LogData.Clear();
        }

        private void SaveLoggingBtn_Click(object sender, RoutedEventArgs e)
        {
            Logging.getInstance().SaveToTextFile();
        }
        public void IsExpanded(bool exp)
        { 
            this.MainExpander.IsExpanded = exp;
        }
    }
}
