/*
 * Dialog that edits one ValueVisualPannelPropertys object given as its DataContext. Its buttons
 * add default entries to the analog, signal, switch and command lists, or remove the selected grid
 * row after an OK/Cancel prompt. Symbols and colors are picked in child dialogs and written onto
 * the selected row item. Every edit goes straight into the bound object, so closing without Save
 * does not undo it. Save only sets the dialog result, which the caller uses to decide whether a
 * newly created panel is kept.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// Interaktionslogik für ValueVisualPannelPropertyWindow.xaml
    /// </summary>
    public partial class ValueVisualPannelPropertyWindow : Window
    {
        public ValueVisualPannelPropertyWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValueVisualPannelPropertys pannel = this.DataContext as ValueVisualPannelPropertys;
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window opened with ShowDialog and makes ShowDialog
            // return true. NewPannelBtn_Click in the config control adds a new panel only on that
            // result.
            this.DialogResult = true;
        }

       

        private void NewNumValBtn_Click(object sender, RoutedEventArgs e)
        {
            //Add new Analog Value
            ValueVisualPannelPropertys panel = this.DataContext as ValueVisualPannelPropertys;
            // Nothing is added unless the DataContext is a ValueVisualPannelPropertys.
            if (panel == null) return;

            // The default label comes from an application resource. TryFindResource gives null for
            // a missing key, and so does the string cast, so the label can start out null.
            panel.AnalogList.Add(new AnalogValueProperty() { Label = Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172627") as string });
        }

        private void EditNumValBtn_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void DelnumValBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannelPropertys panel = this.DataContext as ValueVisualPannelPropertys;
            if (panel == null) return;

            // Removal acts on the grid's current selection; with no row selected the handler does
            // nothing.
            AnalogValueProperty analogvalue = analogListDataGrid.SelectedItem as AnalogValueProperty;

            if (analogvalue == null) return;

            // The resource text is used as a format string with the entry's label in {0}. Only OK
            // removes the entry.
            if (MessageBox.Show(string.Format(Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172646") as string,analogvalue.Label),
                Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172659") as string,
                MessageBoxButton.OKCancel,MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                panel.AnalogList.Remove(analogvalue);
            }
        }

        private void DefineSymbolBtn_Click(object sender, RoutedEventArgs e)
        {
            // The symbol is written to the row object itself, so no panel DataContext is needed
            // here.
            SwitchSignal sig = SignalDataGrid.SelectedItem as SwitchSignal;
            if (sig == null) return;

            SymbolSelectWindow win = new SymbolSelectWindow();
            if (win.ShowDialog() == true)
            {
                // The selected symbol is taken only when the symbol dialog returns true;
                // cancelling leaves the old symbol.
                sig.Symbol = win.SelectetSymbol;
            }
        }

        private void NewSignaValBtn_Click(object sender, RoutedEventArgs e)
        {
            //Add new Signal
            ValueVisualPannelPropertys panel = this.DataContext as ValueVisualPannelPropertys;
            if (panel == null) return;

            // Signals and switches are both SwitchSignal objects but live in separate lists and
            // grids.
            panel.SignalList.Add(new SwitchSignal() { Label = Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172711") as string });
        }

        private void DelSignalBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannelPropertys panel = this.DataContext as ValueVisualPannelPropertys;
            if (panel == null) return;

            SwitchSignal signal = SignalDataGrid.SelectedItem as SwitchSignal;

            if (signal == null) return;

            if (MessageBox.Show(string.Format(Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172726") as string, signal.Label),
                Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172738") as string,
                MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                panel.SignalList.Remove(signal);
            }
        }

        private void NewSwitchBtn_Click(object sender, RoutedEventArgs e)
        {
            //Add new Switch
            ValueVisualPannelPropertys panel = this.DataContext as ValueVisualPannelPropertys;
            if (panel == null) return;

            panel.SwitchList.Add(new SwitchSignal() { Label = Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172746") as string });
        }

        private void DelSwitchBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannelPropertys panel = this.DataContext as ValueVisualPannelPropertys;
            if (panel == null) return;

            // Switches are read from SwitchlDataGrid, not from SignalDataGrid.
            SwitchSignal signal = SwitchlDataGrid.SelectedItem as SwitchSignal;

            if (signal == null) return;

            if (MessageBox.Show(string.Format(Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172757") as string, signal.Label),
                Application.Current.TryFindResource("Text_ValueVisualPannelPropertyWindow.xaml_170418_172805") as string,
                MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                panel.SwitchList.Remove(signal);
            }
        }

        private void DefineSymbolForSwitchBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as DefineSymbolBtn_Click, but for the row selected in the switch grid.
            SwitchSignal sig = SwitchlDataGrid.SelectedItem as SwitchSignal;
            if (sig == null) return;

            SymbolSelectWindow win = new SymbolSelectWindow();
            if (win.ShowDialog() == true)
            {
                sig.Symbol = win.SelectetSymbol;
            }
        }

        private void SwitchlDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// One handler serves the color buttons in several grids. The button's DataContext is its
        /// row item, and the item's type decides the target: Background for an AnalogValueProperty,
        /// Color for a SwitchSignal.
        /// </summary>
        private void SelectColor1Btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;

            AnalogValueProperty analogs = btn.DataContext as AnalogValueProperty;

            if (analogs != null)
            {
                // The Windows Forms color dialog is used; AllowFullOpen lets the user define
                // custom colors.
                System.Windows.Forms.ColorDialog win = new System.Windows.Forms.ColorDialog();
                win.AllowFullOpen = true;
                if (win.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                // The Windows Forms color and the WPF Color are different types, so the A, R, G
                // and B bytes are copied one by one.
                Color c = new Color();
                c.A = win.Color.A;
                c.B = win.Color.B;
                c.G = win.Color.G;
                c.R = win.Color.R;
                analogs.Background = c;
                // Returning here ensures an item is never handled as both types.
                return;
            }

            SwitchSignal sig = btn.DataContext as SwitchSignal;
            if (sig != null)
            {
                System.Windows.Forms.ColorDialog win = new System.Windows.Forms.ColorDialog();
                win.AllowFullOpen = true;
                if (win.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                Color c = new Color();
                c.A = win.Color.A;
                c.B = win.Color.B;
                c.G = win.Color.G;
                c.R = win.Color.R;
                sig.Color = c;
                return;
            }
        }

        private void DefineCommandBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void NewCommandSwitchBtn_Click(object sender, RoutedEventArgs e)
        {
            //Add new Command
            ValueVisualPannelPropertys panel = this.DataContext as ValueVisualPannelPropertys;
            if (panel == null) return;

            // The default label here is a fixed literal, not a resource text like the other lists
            // use.
            panel.CommandList.Add(new CommandProperty() { Label = "Funktion" });
        }

        private void DelCommandSwitchBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannelPropertys panel = this.DataContext as ValueVisualPannelPropertys;
            if (panel == null) return;

            CommandProperty command = CommandListDataGrid.SelectedItem as CommandProperty;

            if (command == null) return;

            // The confirmation text is a fixed literal with the command's label in {0}; only OK
            // removes it.
            if (MessageBox.Show(string.Format("Soll der Schalter: {0} endgültig gelöscht werden?", command.Label),
                "Schalter löschen?",
                MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                panel.CommandList.Remove(command);
            }
        }
    }
}
