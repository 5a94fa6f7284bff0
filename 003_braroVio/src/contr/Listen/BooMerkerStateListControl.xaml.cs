/*
 * Shows, in a data grid, the pmBlock_bool_Merker blocks of umsr_data.MainPMSystem whose ch_in is
 * not 255, and refreshes them once a second while the control is visible. Initialized builds the
 * list once and sets up the timer, IsVisibleChanged starts and stops it, and each tick calls
 * UpdateValues on every listed block. Row buttons write a block's parameters and then send
 * SystemUpdateConfig, or open the block in a Window_modulconfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using umsr_port;

namespace braroVio.contr.Listen
{
    /// <summary>
    /// Interaktionslogik für BooMerkerStateListControl.xaml
    /// </summary>
    public partial class booMerkerStateListControl : UserControl
    {
        /// <summary>
        /// Filled once in UserControl_Initialized and bound as the grid's ItemsSource; it is not
        /// rebuilt afterwards, so blocks added to BlockList later do not appear.
        /// </summary>
        List<pmBlock_bool_Merker> list = new List<pmBlock_bool_Merker>();
        /// <summary>
        /// Gets its 1000 ms interval and Tick handler only in UserControl_Initialized.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        public booMerkerStateListControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            

        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // With no system loaded, the grid stays empty and the timer never gets a Tick handler,
            // so starting it later does nothing.
            if (umsr_data.MainPMSystem == null)
                return;

            // BlockFunction narrows the candidates first; the type test below still guards each
            // cast.
            var liste = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER).ToList();
            
            
            foreach (var m in liste)
            {
                if (m is pmBlock_bool_Merker)
                {
                    // Only blocks whose ch_in differs from 255 go here; boolMerkerSwitchControl
                    // takes exactly the ch_in == 255 ones, so the two lists split the same set.
                    if ((m as pmBlock_bool_Merker).ch_in != 255)
                        list.Add(m as pmBlock_bool_Merker);
                }
            }
            pmBlock_num_MerkerDataGrid.ItemsSource = list;

            
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            var data = (sender as Button).DataContext as pmBlock;
            if (data == null)
                return;
            data.WriteParameter();
            // The config update for this block's Id goes out only after WriteParameter has run.
            umsr_data.MainPMSystem.command.SystemUpdateConfig("1", data.Id.ToString());
        }

        private void OpenStateBlockInNewWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (sender as Button);
            if (btn == null)
                return;
            var data = btn.DataContext as pmBlock;
            if (data == null)
                return;
            // Show returns at once, so afterwards the timer is stopped only if the list is
            // no longer visible.
            dispatcherTimer.Start();
            Window_modulconfig w = new Window_modulconfig();
            w.SelectetBlock = data;
            w.Show();
            if (!IsVisible)
                dispatcherTimer.Stop();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                dispatcherTimer.Start();
            }
            else
                dispatcherTimer.Stop();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // An exception from any block ends this pass silently, and the blocks after it are
                // skipped; the next tick starts again with the first block.
                foreach (var b in list)
                {
                    b.UpdateValues();
                }
            }catch(Exception)
            {

            }
        }
    }
}
