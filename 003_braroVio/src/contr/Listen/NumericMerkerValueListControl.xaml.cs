/*
 * Lists, in a data grid, the numeric Merker blocks of the main system whose ch_in is not 255, and
 * refreshes them once per second while the control is visible. Buttons on each row either write a
 * block's parameters and then issue SystemUpdateConfig with its Id, or open the block in a
 * separate configuration window. The timer is armed in UserControl_Initialized and is started and
 * stopped in UserControl_IsVisibleChanged.
 */
using braroVio.tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using umsr_port;
using umsr_port.system;

namespace braroVio.contr.Listen
{
    /// <summary>
    /// Interaktionslogik für NumericMerkerValueListControl.xaml
    /// </summary>
    public partial class NumericMerkerValueListControl : UserControl
    {
        /// <summary>
        /// Filled once at initialisation; the grid and the timer tick share this same list of
        /// entries.
        /// </summary>
        private List<umsr_port.pmBlock_num_Merker> list = new List<umsr_port.pmBlock_num_Merker>();
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public NumericMerkerValueListControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // With no main system the grid stays empty and no Tick handler is attached.
            if (umsr_port.umsr_data.MainPMSystem == null)
                return;

            foreach (umsr_port.pmBlock item in umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER).ToList())
            {
                if (item is umsr_port.pmBlock_num_Merker && (item as umsr_port.pmBlock_num_Merker).ch_in != 255)
                    list.Add(item as umsr_port.pmBlock_num_Merker);
            }
            this.pmBlock_num_MerkerDataGrid.ItemsSource = list;

            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
            dispatcherTimer.Tick += dispatcherTimer_Tick; ;
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(((Button)sender).DataContext is pmBlock block))
                return;

            block.WriteParameter();
            // Runs after WriteParameter and passes "1" together with the block's Id as text; for
            // example, Id 12 becomes "12".
            umsr_data.MainPMSystem.command.SystemUpdateConfig("1", block.Id.ToString());
        }

        private void OpenStateBlockInNewWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button))
                return;

            if (!(((Button)sender).DataContext is pmBlock block))
                return;

            Window_modulconfig window = new Window_modulconfig();
            window.SelectetBlock = block;
            window.Show();
        }

        private void UserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
                dispatcherTimer.Start();
            else
                dispatcherTimer.Stop();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Each entry refreshes its values, then PropertyChanged is raised for WertText so
                // that bindings on that property re-read it; an exception ends the rest of this
                // tick's pass and is discarded.
                foreach (pmBlock_num_Merker item in list)
                {
                    item.UpdateValues();
                    item.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WertText"));
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
