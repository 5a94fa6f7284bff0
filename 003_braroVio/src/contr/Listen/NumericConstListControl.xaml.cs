/*
 * Lists the numeric marker blocks whose ch_in equals 255 in a data grid, and lets the user write a
 * row's parameters to the device or open that block in a configuration window. The list is built
 * once on load from the main system's block list. Each row button finds its block through its
 * DataContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using umsr_port;

namespace braroVio.contr.Listen
{
    /// <summary>
    /// Interaktionslogik für NumericConstListControl.xaml
    /// </summary>
    public partial class NumericConstListControl : UserControl
    {
        public NumericConstListControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With no main system loaded, ItemsSource is never set and the grid stays empty.
            if (umsr_data.MainPMSystem == null)
                return;

            List<pmBlock> blks = (from pmBlock b in umsr_data.MainPMSystem.BlockList
                                  where b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER
                                  select b).ToList();

            List<pmBlock_num_Merker> blks_ = new List<pmBlock_num_Merker>();

            foreach (var item in blks)
            {
                // The type check guards the cast, so blocks with this function but another class
                // are skipped.
                if (item is pmBlock_num_Merker && (item as pmBlock_num_Merker).ch_in == 255)
                    blks_.Add(item as pmBlock_num_Merker);
            }
            // A plain List raises no change events, so the grid only reflects the blocks present
            // at load.
            pmBlock_num_MerkerDataGrid.ItemsSource = blks_;
        }

        /// <summary>
        /// Write Parameters to device
        /// </summary>
        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock selblk = (sender as Button).DataContext as pmBlock;
            if (selblk == null)
                return;

            selblk.WriteParameter();
            // This runs after WriteParameter and passes the block's Id as a string.
            umsr_data.MainPMSystem.command.SystemUpdateConfig("1", selblk.Id.ToString());
        }

        /// <summary>
        /// Open PMblock in a new, own, window
        /// </summary>
        private void OpenStateBlockInNewWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
                return;

            pmBlock blk = btn.DataContext as pmBlock;
            if (blk == null)
                return;

            // Each click opens a new non-modal window, so several can be open for the same block.
            Window_modulconfig win = new Window_modulconfig();
            win.SelectetBlock = blk;
            win.Show();
        }
    }
}
