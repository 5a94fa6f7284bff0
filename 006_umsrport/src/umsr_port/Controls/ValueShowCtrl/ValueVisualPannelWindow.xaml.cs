/*
 * Window that hosts the panel configuration. Its Save writes the shared panel collection to file
 * and then closes with a true result.
 */
using System.Windows;
using System.Windows.Controls;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// Interaktionslogik für ValueVisualPannelWindow.xaml
    /// </summary>
    public partial class ValueVisualPannelWindow : Window
    {
        public ValueVisualPannelWindow()
        {
            InitializeComponent();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannels.getInstance(true).WriteToFile();
            this.DialogResult = true;

        }

        private void ValuShowConfigControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
