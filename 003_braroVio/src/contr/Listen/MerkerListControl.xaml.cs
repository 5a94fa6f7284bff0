/*
 * Shows the Merker blocks of the main system in four lists next to a list of named states, and
 * lets the user set, clear and write them. On initialisation, boolean Merker blocks are split by
 * ch_in into switchlist (ch_in equal to 255) and statelist, and numeric ones into vallist (ch_in
 * not 255) and outvallist. Check boxes, buttons, text boxes and double-clicks act on the pmBlock
 * or StateConfig found in the sender's DataContext. A one-second timer refreshes Merker values
 * from the block list, and it runs only while the control is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using umsr_port;
using umsr_port.system;

namespace braroVio.contr.Listen
{
    /// <summary>
    /// Interaktionslogik für MerkerListControl.xaml
    /// </summary>
    public partial class MerkerListControl : UserControl
    {
        /// <summary>
        /// Armed in UserControl_Initialized, but started and stopped only by visibility changes.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        List<umsr_port.pmBlock_bool_Merker> switchlist = new List<umsr_port.pmBlock_bool_Merker>();

        List<umsr_port.pmBlock_bool_Merker> statelist = new List<umsr_port.pmBlock_bool_Merker>();

        private List<umsr_port.pmBlock_num_Merker> vallist = new List<umsr_port.pmBlock_num_Merker>();

        private List<umsr_port.pmBlock_num_Merker> outvallist = new List<umsr_port.pmBlock_num_Merker>();

        public MerkerListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the block bound to the check box; a sender that is not a check box, or a row
        /// without a pmBlock, is ignored.
        /// </summary>
        private void manuelSet_Checked(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox checkBox))
                return;

            if (!(checkBox.DataContext is pmBlock block))
                return;

            block.BlockSet();
        }

        /// <summary>
        /// Counterpart of manuelSet_Checked that clears the bound block instead of setting it.
        /// </summary>
        private void manuelSet_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox checkBox))
                return;

            if (!(checkBox.DataContext is pmBlock block))
                return;

            block.BlockClear();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // Without a main system all lists stay empty and the timer gets no Tick handler, so
            // starting it later does nothing.
            if (umsr_port.umsr_data.MainPMSystem == null)
                return;

            // Only states with a non-blank name and an Id below 16 are listed; for example, Id 3
            // named "  " and Id 16 named "A" are both left out.
            this.NameStateListBox.ItemsSource = umsr_port.umsr_data.MainPMSystem.StateList.Where(b => b.Name.Trim().Length > 0 && b.Id < 16).ToList();


            // Liste für Umschalter Merker
            List<umsr_port.pmBlock> swmerkerl = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER).ToList();
            switchlist = new List<umsr_port.pmBlock_bool_Merker>();
            // A boolean Merker with ch_in equal to 255 goes into switchlist, and every other block
            // goes into statelist.
            foreach (pmBlock item in swmerkerl)
            {
                if (item is umsr_port.pmBlock_bool_Merker && (item as umsr_port.pmBlock_bool_Merker).ch_in == 255)
                    switchlist.Add(item as umsr_port.pmBlock_bool_Merker);
                else
                    this.statelist.Add(item as umsr_port.pmBlock_bool_Merker);
            }

            SwitchList.ItemsSource = switchlist;
            StateList.ItemsSource = statelist;


            // Listen für Wert Merker
            List<umsr_port.pmBlock> vmerkerl = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER).ToList();

            foreach (pmBlock item in vmerkerl)
            {
                // The test is the opposite of the boolean split: ch_in other than 255 goes to
                // vallist, and 255 goes to outvallist.
                if (item is umsr_port.pmBlock_num_Merker && (item as umsr_port.pmBlock_num_Merker).ch_in != 255)
                    vallist.Add(item as umsr_port.pmBlock_num_Merker);
                else
                    outvallist.Add(item as umsr_port.pmBlock_num_Merker);
            }

            ValList.ItemsSource = vallist;
            OutValList.ItemsSource = outvallist;


            // Only the interval and handler are set here; UserControl_IsVisibleChanged starts the
            // timer.
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
            dispatcherTimer.Tick += dispatcherTimer_Tick; ;


        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Any exception from the refresh is caught and discarded, so the next tick simply
            // tries again.
            try
            {
                umsr_port.umsr_data.MainPMSystem.BlockList.UpdateMerkerValues();
            }
            catch (Exception ex)
            {
            }
        }

        private void UserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Limits polling to the time the control is shown.
            if ((bool)e.NewValue == true)
                dispatcherTimer.Start();
            else
                dispatcherTimer.Stop();
        }

        private void WriteBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(((Button)sender).DataContext is pmBlock block))
                return;

            block.WriteParameter();
        }

        private void SetStateBtn_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag is cast to a string and passed unchanged as the state to set.
            if (sender is Button button) umsr_port.umsr_data.MainPMSystem.command.StateSet((string)button.Tag);
        }

        private void labelColumn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A double left click opens a separate, non-modal configuration window for the
                // block bound to the label.
                if (e.ClickCount == 2)
                {
                    if (!(((TextBlock)sender).DataContext is pmBlock block))
                        return;

                    Window_modulconfig window = new Window_modulconfig();
                    window.SelectetBlock = block;
                    window.Show();
                }
            }
        }

        private void LabelTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.ClickCount == 2)
                {
                    if (!(((TextBlock)sender).DataContext is StateConfig stateslot))
                        return;

                    // Double-clicking a state name sets that state by its Id as text; for example,
                    // Id 5 is sent as "5".
                    umsr_data.MainPMSystem.command.StateSet((stateslot.Id).ToString());
                }
            }

        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox tbsender = (TextBox)sender;
                // Pushing the binding first means the bound source holds the typed text before
                // WriteParameter runs, rather than whatever value it had before the key press.
                BindingExpression bindingExpression = BindingOperations.GetBindingExpression(tbsender, TextBox.TextProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }

                if (((TextBox)sender).DataContext is pmBlock pm)
                    pm.WriteParameter();
            }
        }
    }
}
