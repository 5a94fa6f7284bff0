/*
 * Dialog window that binds its view to the shared umsr_data instance when loaded and has that
 * instance write to file when closing.
 */
using System.Windows;
using System.Windows.Controls;

namespace umsr_port.Controls
{
	/// <summary>
	/// Interaktionslogik für DeviceSelectSettingsWindow.xaml
	/// </summary>
	public partial class DeviceSelectSettingsWindow : Window
	{
		public DeviceSelectSettingsWindow()
		{
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a modally shown dialog and makes ShowDialog return true.
			this.DialogResult = true;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.DataContext = umsr_data.getInstance();
		} 

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing fires on every close path, so the file is written whether the button or
			// another route ended the dialog.
			umsr_data.getInstance().WriteToFile();
		}
	}
}
