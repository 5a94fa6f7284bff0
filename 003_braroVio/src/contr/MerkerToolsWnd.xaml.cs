/*
 * Builds the window from its XAML markup and reports its closing to MainWindow through a static
 * call.
 */
using System;

namespace braroVio.contr
{
    /// <summary>
    /// Interaction logic for MerkerToolsWnd.xaml
    /// </summary>
    public partial class MerkerToolsWnd
    {
        public MerkerToolsWnd()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Static call, so this window needs no reference to a MainWindow instance.
            MainWindow.CloseMerkerToolsWindow();
        }

    }
}
