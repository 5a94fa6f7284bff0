/*
 * Code-behind for a tabbed view of the state engine held in the shared MainPMSystem object. Each
 * time a tab is selected, its list is rebuilt from StateList or BlockList. Buttons either act on
 * the row item taken from the clicked button's DataContext or send state commands straight to the
 * system. State blocks are split by their Function value: up to 4 goes to the state-change list
 * and above 4 to the action grid, and the move-up handler repeats that split so its neighbour
 * matches the list shown. Rows are opened for editing in separate Window_modulconfig windows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace braroVio.contr
{
    /// <summary>
    /// Interaction logic for StateControl.xaml
    /// </summary>
    public partial class StateControl : UserControl
    {
        public StateControl()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the newly selected tab's source on every switch, so each visit shows the
        /// current shared lists, and the designer check keeps design-time rendering away from
        /// MainPMSystem. SelectionChanged is a bubbling routed event, so selections inside the
        /// tab's own grids and lists also arrive here; the TabItem test keeps those from triggering
        /// a rebuild.
        /// </summary>
        private void MainTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;

            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is TabItem tm)
                {
                    switch (this.MainTabCtrl.SelectedIndex)
                    {
                        default: break;
                        case 0:
                            (this.Resources["stateConfigViewSource"] as CollectionViewSource).Source = umsr_port.umsr_data.MainPMSystem.StateList.Where(b => b.Id < 19).ToList();
                            break;

                        case 1:
                            // Left as a lazy query that the ListBox enumerates when it renders;
                            // the same filter is repeated in MoveBlockUpBtn_Click and must stay in
                            // step with it.
                            this.StateChangeListBox.ItemsSource = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_STATE && b is umsr_port.pmBlock_State s && (int)s.Function <= 4);
                            break;

                        case 2:
                            // Complement of the filter above: state blocks with Function greater
                            // than 4 go to the action grid.
                            this.StateActionDataGrid.ItemsSource = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_STATE && b is umsr_port.pmBlock_State s && (int)s.Function > 4);
                            break;
                    };
                }
            }
        }

        /// <summary>
        /// The read and write buttons act on the StateConfig row bound to the clicked button and do
        /// nothing for any other sender or DataContext.
        /// </summary>
        private void ReadParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button) is Button b)
                if (b.DataContext is umsr_port.system.StateConfig item)
                    item.ReadConfig();
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button) is Button b)
                if (b.DataContext is umsr_port.system.StateConfig item)
                    item.WriteConfig();
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.MainPMSystem.StateList.ReadStateList();
        }

        private void ClearValuesBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.MainPMSystem.StateList.ClearStateDiagnosticsChange();
        }

        private void StatEngineDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            GlobalWindowHandler.getInstance().ShowStateWindow();
        }

        /// <summary>
        /// Opens the clicked row's block in its own non-modal configuration window; Show does not
        /// block, so several windows can be open at once.
        /// </summary>
        private void OpenStateBlockInNewWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button btn))
                return;

            if (!(btn.DataContext is umsr_port.pmBlock block))
                return;

            Window_modulconfig window = new Window_modulconfig
            {
                SelectetBlock = block
            };
            window.Show();
        }

        private void OpenBindingInNewWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button btn))
                return;

            if (!(btn.DataContext is umsr_port.pmBlock_State stateBlock))
                return;

            // ch_in is used directly as an index into the owning system's BlockList, so a window
            // opens only for values under MAX_UMSRBLOCK_COUNT; for other values the click does
            // nothing.
            if (stateBlock.ch_in < umsr_port.pmBlockFactory.MAX_UMSRBLOCK_COUNT)
            {
                Window_modulconfig window = new Window_modulconfig
                {
                    SelectetBlock = stateBlock.pmSys.BlockList[stateBlock.ch_in]
                };
                window.Show();
            }
        }

        /// <summary>
        /// Ctrl+Delete on the selected StateConfig resets it to defaults, at once when Left Shift
        /// is also held and otherwise only after Yes in a confirmation box. Only the left Ctrl and
        /// Shift keys are tested, and nothing happens without a selected StateConfig.
        /// PreviewKeyDown sees the key before the DataGrid's own handling.
        /// </summary>
        private void stateConfigDataGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!(this.stateConfigDataGrid.SelectedItem is umsr_port.system.StateConfig state))
                return;

            if (System.Windows.Input.Keyboard.GetKeyStates(System.Windows.Input.Key.LeftCtrl).HasFlag(System.Windows.Input.KeyStates.Down) && e.Key == System.Windows.Input.Key.Delete)
            {
                if (System.Windows.Input.Keyboard.GetKeyStates(System.Windows.Input.Key.LeftShift).HasFlag(System.Windows.Input.KeyStates.Down))
                {
                    state.SetWriteDefault();
                }
                else
                {
                    if (MessageBox.Show("Defaultwerte setzen?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        state.SetWriteDefault();
                    }
                }
            }
        }

        private void StateDownBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.MainPMSystem.command.StateDown();
        }

        private void StateUpBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.MainPMSystem.command.StateUp();
        }

        /// <summary>
        /// The bottom and top buttons set fixed states through StateSet, passed as the strings "0"
        /// and "15".
        /// </summary>
        private void StateBottomBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.MainPMSystem.command.StateSet("0");
        }

        private void StateTopBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.MainPMSystem.command.StateSet("15");
        }

        /// <summary>
        /// Swaps the clicked state-change block with the one before it, using the same Function
        /// filter as tab 1 so that "before" means the row shown above. Example: with filtered
        /// blocks A, B, C, clicking B swaps B and A by Id. The first row stays in place.
        /// </summary>
        private void MoveBlockUpBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button btn))
                return;

            if (!(btn.DataContext is umsr_port.pmBlock_State block))
                return; 

            umsr_port.pmBlock[] blockarray = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_STATE && b is umsr_port.pmBlock_State s && (int)s.Function <= 4).ToArray();
            int index = Array.IndexOf(blockarray, block);
            if (index == 0)
                return;

            umsr_port.pmBlock other = blockarray[index - 1];
            if (other == null)
                return;

            umsr_port.umsr_data.MainPMSystem.BlockList.SwapBlockPosition(block.Id, other.Id);

            // Reassigning ItemsSource after the swap makes the ListBox enumerate the query again
            // and show the new order.
            this.StateChangeListBox.ItemsSource = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_STATE && b is umsr_port.pmBlock_State s && (int)s.Function <= 4);
        }
    }
}
