/*
 * Shows the control's DataContext in the data grid, both when the control loads and whenever the
 * context changes; any DataContext that is not an ObservableCollection<DataRow> leaves the grid
 * with a null source, so it stays empty.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using umsr_port.converter;

namespace umsr_port {
    /// <summary>
    /// Interaction logic for LogFileDataViewer.xaml
    /// </summary>
    public partial class LogFileDataViewer : UserControl {
        public LogFileDataViewer() {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            dataRowDataGrid.ItemsSource = this.DataContext as ObservableCollection<DataRow>;
        }

        private void dataRowDataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            dataRowDataGrid.ItemsSource = this.DataContext as ObservableCollection<DataRow>;
        }
    }
}
