using System.Windows;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Edits the calibration parameter set in the DataContext (CalParamSet: Name, a0, a1, a2).
    /// </summary>
    public partial class CalParameterConfigWindow : Window
    {
        public CalParameterConfigWindow()
        {
            InitializeComponent();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
