/*
 * Code-behind for the error and warning view, fed from the shared MainPMSystem. On load it binds
 * the user-defined error list, the error code list and the logging parameters, and it rebinds the
 * two lists whenever a tab becomes visible. Buttons read or write single error configs through the
 * clicked row's DataContext, acknowledge errors or warnings, write the parameter channels to the
 * board, and open the block named by an error entry in a configuration window.
 */
using System.Windows;
using System.Windows.Controls;

namespace braroVio.contr
{
    /// <summary>
    /// Interaction logic for warnerrorconfigcontrol.xaml
    /// </summary>
    public partial class WarnErrorConfigControl : UserControl
    {
        public WarnErrorConfigControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // Stops when MainPMSystem is still null and leaves every binding unset;
                // TabItem_IsVisibleChanged can fill the two lists later, but the two DataContexts
                // are set only here.
                if (umsr_port.umsr_data.MainPMSystem == null) return;
                this.umsr_ErrorConfigDataGrid.ItemsSource = umsr_port.umsr_data.MainPMSystem.UserDefErrorList;
                this.ErrorListBox.ItemsSource = umsr_port.umsr_data.MainPMSystem.ErrorCodeList;
                FehlerlisteGrid.DataContext = umsr_port.umsr_data.MainPMSystem;
                ErrorPropSP.DataContext = umsr_port.umsr_data.MainPMSystem.Parameter;
            }
        }

        /// <summary>
        /// Public so code outside this control can bring up the first tab.
        /// </summary>
        public void SelectFehlerliste()
        {
            this.MainTabCtrl.SelectedIndex = 0;
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button) is Button b)
                if (b.DataContext is umsr_port.pm.error.pmUserErrorConfig item)
                    item.WriteConfigToBoard();
        }

        private void ReadParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button) is Button b)
                if (b.DataContext is umsr_port.pm.error.pmUserErrorConfig item)
                    item.ReadConfigFromBoard();
        }

        /// <summary>
        /// User errors are acknowledged before system errors; the warn button below follows the
        /// same order for warnings.
        /// </summary>
        private void ErrorQuitBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.MainPMSystem.QuitUserErrors();
            umsr_port.umsr_data.MainPMSystem.QuitSystemErrors();
        }

        private void WarnQuitBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.MainPMSystem.QuitUserWarns();
            umsr_port.umsr_data.MainPMSystem.QuitSystemWarns();
        }

        private void WriteLogPropBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writes the main parameter block first, then each channel and the return state one at
            // a time in this fixed order.
            umsr_port.umsr_data.MainPMSystem.Parameter.Parameter.WriteToBoard();
            umsr_port.umsr_data.MainPMSystem.Parameter.WarnQuitChannel.WriteToBoard();
            umsr_port.umsr_data.MainPMSystem.Parameter.ErrorQuitChannel.WriteToBoard();
            umsr_port.umsr_data.MainPMSystem.Parameter.ErrorOutChannel.WriteToBoard();
            umsr_port.umsr_data.MainPMSystem.Parameter.WarnOutChannel.WriteToBoard();
            umsr_port.umsr_data.MainPMSystem.Parameter.ReadyOutChannel.WriteToBoard();
            umsr_port.umsr_data.MainPMSystem.Parameter.ErrorRetState.WriteToBoard();
        }

        private void ErrorListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void umsr_ErrorConfigDataGrid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+Delete clears the selected user error config at once, with no confirmation box,
            // unlike the state grid.
            if (!(this.umsr_ErrorConfigDataGrid.SelectedItem is umsr_port.pm.error.pmUserErrorConfig error))
                return;

            if (System.Windows.Input.Keyboard.GetKeyStates(System.Windows.Input.Key.LeftCtrl).HasFlag(System.Windows.Input.KeyStates.Down) && e.Key == System.Windows.Input.Key.Delete)
            {
                error.Clear();
            }
        }

        private void OpenInNewWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            // pm stays null, and the handler returns, when the DataContext is not an errorentry or
            // the entry has no pmSys.
            umsr_port.pm.pmSystem pm = null;

            if (!(sender is Button btn))
                return;

            umsr_port.system.errorentry err = btn.DataContext as umsr_port.system.errorentry;
            if (err != null)
                pm = err.pmSys;

            if (pm == null)
                return;

            // A BlockNr of 0xFF opens nothing; any other value is used directly as an index into
            // the owning system's BlockList.
            if (err.BlockNr == 0xFF)
                return;


            Window_modulconfig window = new Window_modulconfig
            {
                SelectetBlock = pm.BlockList[err.BlockNr]
            };
            window.Show();
        }

        private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;

            if ((bool)e.NewValue && umsr_port.umsr_data.MainPMSystem != null)
            {
                // Setting ItemsSource to null before reassigning it forces the controls to rebuild
                // from the lists even when the same instances are set again, since assigning an
                // identical reference raises no change.
                this.umsr_ErrorConfigDataGrid.ItemsSource = null;
                this.umsr_ErrorConfigDataGrid.ItemsSource = umsr_port.umsr_data.MainPMSystem.UserDefErrorList;
                this.ErrorListBox.ItemsSource = null;
                this.ErrorListBox.ItemsSource = umsr_port.umsr_data.MainPMSystem.ErrorCodeList;
            }
        }
    }
}
