using System.Windows;

namespace solrenix
{
    /// <summary>
    /// Asks for the code. The caller compares code with LoggerConfig.Passwort after ShowDialog
    /// returned true.
    /// </summary>
    public partial class CodeWindow : Window
    {
        public string code = "";

        public CodeWindow()
        {
            InitializeComponent();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            code = CodePB.Password;
            DialogResult = true;
        }
    }
}
