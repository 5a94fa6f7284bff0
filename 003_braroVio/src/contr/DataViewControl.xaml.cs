/*
 * Code-behind for a user control with a button that opens a modal panel window and then reloads
 * the embedded value view.
 */
using System.Windows;
using System.Windows.Controls;
using umsr_port.Controls.ValueShowCtrl;


namespace braroVio.contr
{
	public partial class DataViewControl : UserControl
	{
		public DataViewControl()
		{
			this.InitializeComponent();
		}

		private void PropertyBtn_Click(object sender, RoutedEventArgs e)
		{
			var window = new ValueVisualPannelWindow();
			// ShowDialog blocks until the window is closed, so the reload below runs only after
			// that.
			window.ShowDialog();
			ValueShowCtrl1.ReloadView();
		}
	}
}
