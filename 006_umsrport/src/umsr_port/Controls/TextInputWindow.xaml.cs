/*
 * A text-entry dialog: callers set Text and Label, Loaded shows them as the title and box content,
 * and the button copies the edit back into Text.
 */
using System.Windows;

namespace umsr_port.Controls
{
    /// <summary>
    /// TextInputWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class TextInputWindow : Window
    {
        public string Text = "";
        public string Label = "";
        public TextInputWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Text = this.TextTB.Text;
            // Closes the window and reports success; only valid when shown with ShowDialog.
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = Label;
            this.TextTB.Text = Text;
        }
    }
}
