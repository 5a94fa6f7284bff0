/*
 * Shows the shared panel collection in a grid and lets the user create, edit, delete and save
 * panels. Editing is done in ValueVisualPannelPropertyWindow bound to the panel. Edits to an
 * existing panel act on the live object, while a new panel joins the collection only when its
 * dialog returns true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static umsr_port.umsr_data;
using System.ComponentModel;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// Interaktionslogik für ValuShowConfigControl.xaml
    /// </summary>
    public partial class ValuShowConfigControl : UserControl
    {
        public ValuShowConfigControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
             // In the designer, the handler returns early so that the shared collection is not
             // fetched there.
             if (DesignerProperties.GetIsInDesignMode(this)) return;
            

            this.DataContext = ValueVisualPannels.getInstance(true);
            // The collection itself supplies the grid rows and also serves as the data context for
            // the rest of the control.
            this.valueVisualPannelPropertysDataGrid.ItemsSource = ValueVisualPannels.getInstance(true);

          

        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            

        }

        private void valueVisualPannelPropertysDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ValueVisualPannelPropertys panel = valueVisualPannelPropertysDataGrid.SelectedItem as ValueVisualPannelPropertys;
            if (panel == null) return;

            // The dialog result is ignored because every edit has already gone into the panel
            // object.
            ValueVisualPannelPropertyWindow win = new ValueVisualPannelPropertyWindow() { DataContext = panel };
            
            win.ShowDialog();
            
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writes the whole collection, including any edits made in the dialogs.
            ValueVisualPannels.getInstance(true).WriteToFile();
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void ReadParamBtn_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void NewPannelBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannels panels = ValueVisualPannels.getInstance(true);
            if (panels == null) return;

            // The Titel set here replaces the class default of "neues Panel".
            ValueVisualPannelPropertys newPanel = new ValueVisualPannelPropertys() { Titel = "Neues Panel"};
            ValueVisualPannelPropertyWindow win = new ValueVisualPannelPropertyWindow() { DataContext = newPanel};

            if (win.ShowDialog() == true)
            {
                // A new panel whose dialog is cancelled is dropped and never enters the
                // collection.
                panels.Add(newPanel);
            }
        }

        private void EditPannelBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannelPropertys panel = valueVisualPannelPropertysDataGrid.SelectedItem as ValueVisualPannelPropertys;
            if (panel == null) return;

            ValueVisualPannelPropertyWindow win = new ValueVisualPannelPropertyWindow() { DataContext = panel };

            win.ShowDialog();
        }

        private void DelPannelBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannels panels = ValueVisualPannels.getInstance(true);
            if (panels == null) return;

            ValueVisualPannelPropertys panel = valueVisualPannelPropertysDataGrid.SelectedItem as ValueVisualPannelPropertys;
            if (panel == null) return;

            if (MessageBox.Show(string.Format("Soll das Panel: {0} endgültig gelöscht werden?", panel.Titel), 
                "Panel löschen?",
                MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                // The panel is removed only from the in-memory collection; WriteToFile is not
                // called here.
                panels.Remove(panel);
            }
        }
    }
}
