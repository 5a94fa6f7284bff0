/*
 * Shows the configuration page for one block of a connected system and manages which block is
 * selected. Setting SelectetBlock picks a property control by the block's function, makes the
 * block the window's DataContext and pushes the block being left onto a history of at most 50
 * entries, which the back button walks in reverse. When no system is loaded yet, the window
 * connects on load from command-line arguments and selects the block they name. It subscribes to
 * block-list changes while loaded, to re-fetch the selected block by its Id. On closing it can
 * write unsaved edits.
 */
using braroVio.iopropertycontrol;
using umsr_port;
using umsr_port.pm;
using umsr_port.pm.controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using braroVio.iopropertycontrol.Regler;

namespace braroVio.contr
{
    public partial class Window_modulconfig : Window, SetSelectedBlockInterface
    {
        
        /// <summary>
        /// Backing field of SelectetBlock; assign through the property so the history, the property
        /// control and the DataContext stay in step.
        /// </summary>
        private pmBlock _sel_block = null;

        /// <summary>
        /// Selection history with the newest entry at the end; UpdatePreviewList appends to it and
        /// GoBackBtn_Click takes from it.
        /// </summary>
        private ObservableCollection<pmBlock> prev_sel_blocks = new ObservableCollection<pmBlock>();

        public Window_modulconfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Records a block being left and refreshes the back button. A null block is not recorded,
        /// but the button's visibility is still recomputed.
        /// </summary>
        public void UpdatePreviewList(pmBlock block)
        {
            if(block != null)
            {
                prev_sel_blocks.Add(block);
                // Caps the history at 50: adding a 51st entry removes index 0, the oldest.
                if(prev_sel_blocks.Count > 50)
                {
                    prev_sel_blocks.RemoveAt(0);
                }
            }
            if(prev_sel_blocks.Count > 0)
            {
                GoBackBtn.Visibility = Visibility.Visible;
            }
            else
            {
                GoBackBtn.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// True while the history holds at least one block to go back to.
        /// </summary>
        public bool IsPrvBlock
        {
            get
            {
                return prev_sel_blocks.Count > 0;
            }
        }


        /// <summary>
        /// Navigates to the most recent history entry.
        /// </summary>
        private void GoBackBtn_Click(object sender, RoutedEventArgs e)
        { 
            var blk = prev_sel_blocks.LastOrDefault();
            if(blk != null)
            {
                // Looks the block up again in the block list by its Id instead of reusing the
                // stored object, so the current instance is shown. This assignment pushes the
                // block being left onto the history through the setter.
                SelectetBlock = umsr_data.MainPMSystem.BlockList[(int)blk.Id];
                // Two removals follow: the first drops the entry the setter just pushed, and the
                // second drops the entry navigated back to. Example: with history [A, B] and C
                // shown, going back selects B, the setter makes it [A, B, C], and the removals
                // leave [A].
                if (prev_sel_blocks.Count > 0)
                {
                    prev_sel_blocks.RemoveAt(prev_sel_blocks.Count - 1);
                }
                if (prev_sel_blocks.Count > 0)
                {
                    prev_sel_blocks.RemoveAt(prev_sel_blocks.Count - 1);
                }
            }
            if (prev_sel_blocks.Count > 0)
            {
                GoBackBtn.Visibility = Visibility.Visible;
            }
            else
            {
                GoBackBtn.Visibility = Visibility.Hidden;
            }
        }

        public pmBlock SelectetBlock
        {
            get { return _sel_block; }
            set 
            {
                // Re-selecting the block already shown (compared with ==) changes nothing: no
                // history entry and no rebuilt control.
                if (_sel_block == value)
                    return;

                UpdatePreviewList(_sel_block);

                _sel_block = value;

                if (_sel_block != null)
                {
                    // Creates a new property control for each selection, chosen by the block's
                    // function. Some functions share one control: digital in, digital out and bool
                    // merker use DigitalConfigControl, and analog out and PWM out use
                    // AnalogOutConfigControl. Any other function leaves the region empty.
                    switch (_sel_block.BlockFunction)
                    {
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE:
                            PropRegionCtrl.Content = new ThermocoupleControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN:
                            PropRegionCtrl.Content = new AnalogInConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION:
                            PropRegionCtrl.Content = new NumericFunctionControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER:
                            PropRegionCtrl.Content = new NumericMerkerControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN:
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT:
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER:
                            PropRegionCtrl.Content = new DigitalConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION:
                            PropRegionCtrl.Content = new DigitaleGrundfunktionenControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN:
                            PropRegionCtrl.Content = new ATM90e36ConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION:
                            PropRegionCtrl.Content = new SystemInfoControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT:
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT:
                            PropRegionCtrl.Content = new AnalogOutConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT:
                            PropRegionCtrl.Content = new FreqOutConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_STEPPER:
                            PropRegionCtrl.Content = new StepperControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN:
                            PropRegionCtrl.Content = new NumericSpecialFunctionControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN:
                            PropRegionCtrl.Content = new CounterInControl() ;
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ENCODER:
                            PropRegionCtrl.Content = new EncoderConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN:
                            PropRegionCtrl.Content = new S0InConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN:
                            PropRegionCtrl.Content = new S0ResetInConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_PID_REGLER:
                            PropRegionCtrl.Content = new ReglerConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN:
                            PropRegionCtrl.Content = new QResetConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN:
                            PropRegionCtrl.Content = new DigitaleSonderfunktionenControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM:
                            PropRegionCtrl.Content = new AlarmConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE:
                            PropRegionCtrl.Content = new RemoteIOConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_STATE:
                            PropRegionCtrl.Content = new StateBlockConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM:
                            PropRegionCtrl.Content = new pmSystemConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_SCOPE:
                            PropRegionCtrl.Content = new ScopeConfigControl1();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_BLOCKOPTION: // block funktion info block
                            PropRegionCtrl.Content = new BlockOptionControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_RFID:
                            PropRegionCtrl.Content = new RFID_Config_Control();
                            break;
                        default:
                            PropRegionCtrl.Content = null;
                            break; 
                    }
                }
                else
                {
                    PropRegionCtrl.Content = null;
                }
                
                // The title border is shown only while a property control is present, so it is
                // hidden both for a null block and for an unmatched function.
                if (PropRegionCtrl.Content == null)
                {
                    TitelBorder.Visibility = Visibility.Hidden;
                }
                else
                {
                    TitelBorder.Visibility = Visibility.Visible;
                }
               
                // Set after the control is placed, so bindings in this window resolve against the
                // selected block; null clears them.
                this.DataContext = _sel_block;
            }
        }

        

        /// <summary>
        /// Asks the selected block to read its parameters; does nothing when no block is selected.
        /// </summary>
        private void ReadConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            if(SelectetBlock != null)
            {
                SelectetBlock.ReadParameter();
            }
        }

        /// <summary>
        /// Writes the parameters first and then calls UpdateConfig on the same block, in that
        /// order.
        /// </summary>
        private void WriteConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectetBlock != null)
            {
                SelectetBlock.WriteParameter();
                SelectetBlock.UpdateConfig();
            }
        }

        /// <summary>
        /// Opens the block settings dialog modally with type editing disabled. Meta parameters are
        /// written once it closes, whatever the dialog returned.
        /// </summary>
        private void BlockDescBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectetBlock == null)
            {
                return;
            }
            BlockSettingsWindow dlg = new BlockSettingsWindow();

            dlg.block = SelectetBlock;
            dlg.CanTypEdit = false;

            dlg.ShowDialog();
            SelectetBlock.WriteMetaParameter();
        }

       

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only runs when no system is loaded yet, which means the window was started on its
            // own and must connect itself.
            if (umsr_data.getInstance().main_pmSystem == null)
            {
                pmInterface pmi = null;

                string[] sArgs = Environment.GetCommandLineArgs();
                try
                {
                    // GetCommandLineArgs puts the executable at index 0, so fewer than 3 entries
                    // means the connection argument or the block argument is missing; the help
                    // dialog is shown and the window closes.
                    if (sArgs.Length < 3)
                    {
                        Window_modulconfig_help dlg = new Window_modulconfig_help();
                        dlg.ShowDialog();
                        this.Close();
                        return;
                    }


                    string s = sArgs[1];

                    if (s != null)
                    {
                        // Only arguments containing "TCP" start a connection; Substring(3) drops
                        // the first three characters, so "TCPxyz" passes "xyz" to InitFromIP. Any
                        // other argument leaves pmi null and ends in the error message below.
                        if (s.Contains("TCP"))
                        {
                            pmi = pmInterface.InitFromIP(s.Substring(3, s.Length - 3));
                        }

                        if(pmi == null)
                        {
                            MessageBox.Show("Es konnte keine Verbindung zum Gerät hergestellt werden. Das Programm wird beendet.");
                            this.Close();
                            return;
                        }


                        umsr_data.getInstance().main_pmSystem = new pmSystem(pmi, false, null, null);

                        if (umsr_data.getInstance().main_pmSystem == null)
                        {
                            MessageBox.Show("Es ist ein Fehler bei Verbindung zum Gerät aufgetreten. Das Programm wird beendet.");
                            this.Close();
                        }

                        // The second argument is trimmed of spaces at both ends and must contain
                        // "BLOCK". The five characters after that prefix are parsed as a byte:
                        // "BLOCK12" selects entry 12, while "BLOCK300" or "BLOCKx" fails TryParse
                        // and closes the window.
                        s = sArgs[2];
                        s = s.TrimStart(' ');
                        s = s.TrimEnd(' ');

                        if (s.Contains("BLOCK"))
                        {
                            string id = s.Substring(5, s.Length - 5);
                            byte bid = 0xFF;
                            if (byte.TryParse(id, out bid))
                            {
                                // A block is only chosen here if nothing is selected yet.
                                if (SelectetBlock == null)
                                {
                                    SelectetBlock = umsr_data.getInstance().main_pmSystem.BlockList[bid];
                                }
                            }
                            else
                            {
                                MessageBox.Show("Ungültige Blocknummer. Das Programm wird beendet.");
                                this.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from connecting or selecting is shown as text, and the method
                    // returns before the title is set and before subscribing to block-list
                    // changes.
                    MessageBox.Show(ex.ToString());
                    return;
                }

                // The window title becomes the connected system's name.
                this.Title = string.Format("{0}", umsr_data.getInstance().main_pmSystem.SystemName);
            }

            if (umsr_data.MainPMSystem.BlockList != null)
            {
                // Subscribed on load and removed in Window_Unloaded, so the handler only runs
                // while the window is loaded.
                umsr_data.MainPMSystem.BlockList.BlocklistChangeEvent += BlockList_BlocklistChangeEvent;
            }

        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (umsr_data.MainPMSystem.BlockList != null)
            {                
                umsr_data.MainPMSystem.BlockList.BlocklistChangeEvent -= BlockList_BlocklistChangeEvent;
            }
        }

        /// <summary>
        /// When the block list changes, the selected block is fetched again by its Id. If a
        /// different instance comes back, the setter records the old one in the history and
        /// rebuilds the property control.
        /// </summary>
        private void BlockList_BlocklistChangeEvent()
        {
            if (SelectetBlock != null)
            {
                SelectetBlock = umsr_data.MainPMSystem.BlockList[(int)SelectetBlock.Id];
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(SelectetBlock == null)
            {
                return;
            }

            // Moving focus to the next element first lets the focused input push its pending value
            // to the block before IsConfEdit is checked.
            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
            this.MoveFocus(tRequest);

            // With unsaved edits the user is asked whether to write them; either answer lets the
            // window close, and "No" discards the edits.
            if(SelectetBlock.IsConfEdit)
            {
                MessageBoxResult rslt = MessageBox.Show((String)this.FindResource("Text_170413_135932w"), (String)this.FindResource("Text_170413_135939w"), MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (rslt == MessageBoxResult.Yes)
                {
                    SelectetBlock.WriteParameter();
                }
            }
            
        }
    }
}
