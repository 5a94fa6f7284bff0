/*
 * Lists the pmBlock_bool_Merker blocks of umsr_data.MainPMSystem whose ch_in equals 255 and lets
 * the user set or clear each one through a check box. The list is built once when the control
 * initializes and bound to the grid. A one-second timer, which runs only while the control is
 * visible, refreshes every block in it. Checking a row's box calls BlockSet and unchecking calls
 * BlockClear; the other row buttons write parameters or open the block in a Window_modulconfig.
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
    /// Interaktionslogik für BoolMerkerSwitchControl.xaml
    /// </summary>
    public partial class boolMerkerSwitchControl : UserControl
    {
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        List<pmBlock_bool_Merker> list = new List<pmBlock_bool_Merker>();
        public boolMerkerSwitchControl()
        {
            InitializeComponent();

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            if (umsr_data.MainPMSystem == null)
                return;

            var liste = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER).ToList();
            
            // A new instance is created here and bound below, so the tick handler, which reads
            // this field, iterates the same list the grid shows.
            list = new List<pmBlock_bool_Merker>();

            foreach (var m in liste)
            {
                if (m is pmBlock_bool_Merker)
                {
                    // The complement of booMerkerStateListControl's filter: only blocks with ch_in
                    // exactly 255 are switchable here.
                    if ((m as pmBlock_bool_Merker).ch_in == 255)
                        list.Add(m as pmBlock_bool_Merker);
                }
            }

            pmBlock_num_MerkerDataGrid.ItemsSource = list;
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
            // The handler is attached only when a system exists; without one, the timer started by
            // IsVisibleChanged ticks with no effect.
            dispatcherTimer.Tick += dispatcherTimer_Tick;
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if(list!=null)
                    foreach (var b in list)
                    {
                        // Any exception stops the rest of this pass without notice; the timer
                        // keeps running and retries every block on the next tick.
                        b.UpdateValues();
                    }
            }catch(Exception)
            {
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the boxed new IsVisible value: true starts polling, false stops it, so a
            // hidden list makes no UpdateValues calls.
            if ((bool)e.NewValue)
            {
                dispatcherTimer.Start();
            }
            else
                dispatcherTimer.Stop();
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            var data = (sender as Button).DataContext as pmBlock;
            if (data == null)
                return;
            data.WriteParameter();
            // Sends the block's Id in SystemUpdateConfig only after WriteParameter has run, in the
            // same order as the state list control.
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
            // Unlike the state list control, this control does not start the timer here; the
            // window gets the same block object the grid row is bound to.
            Window_modulconfig w = new Window_modulconfig();
            w.SelectetBlock = data;
            w.Show();
        }


        /// <summary>
        /// Checked maps to BlockSet and Unchecked to BlockClear, so the box state is turned
        /// directly into a set or clear command on the row's block.
        /// </summary>
        private void manuelSet_Checked(object sender, RoutedEventArgs e)
        {
            var s = sender as System.Windows.Controls.CheckBox;
            if (s == null)
                return;
            // The check box's DataContext is its grid row item; rows without a pmBlock are
            // ignored.
            var data = s.DataContext as pmBlock;
            if (data == null)
                return;
            data.BlockSet();
        }

        private void manuelSet_Unchecked(object sender, RoutedEventArgs e)
        {
            var s = sender as System.Windows.Controls.CheckBox;
            if (s == null)
                return;
            var data = s.DataContext as pmBlock;
            if (data == null)
                return;
            data.BlockClear();
        }
    }
}
