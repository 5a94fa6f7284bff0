using System.Windows;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// Picks a glyph of the symbol font (the printable characters 33 to 126) for a signal or switch.
    /// </summary>
    public partial class SymbolSelectWindow : Window
    {
        public string SelectetSymbol { get; set; }

        public SymbolSelectWindow()
        {
            InitializeComponent();
            for (char c = '!'; c <= '~'; c++)
                SymbolLB.Items.Add(c.ToString());
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SymbolLB.SelectedItem == null)
                return;
            SelectetSymbol = (string)SymbolLB.SelectedItem;
            DialogResult = true;
        }
    }
}
