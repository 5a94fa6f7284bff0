/*
 * Edits a ConElement bound as the DataContext. If none was assigned before loading, a new one is
 * created with resource texts and marked as new. On closing, a new element is added to the shared
 * ConElementList, and the list is saved on every close.
 */
using System.Windows;
using System.Windows.Controls;

namespace umsr_port.Controls
{
	/// <summary>
	/// Interaction logic for ConElementEditWindow.xaml
	/// </summary>
	public partial class ConElementEditWindow : Window
	{
		public ConElementEditWindow()
		{
			InitializeComponent();
		}
		public ConElement conElement;
		private bool IsNew;
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if(conElement==null)
			{
				IsNew = true;
				
				conElement = new ConElement {
					DeviceName = FindResource("Text_170413_141433") as string,
					IPAddr = "192.168.178.80",
					Comment = FindResource("Text_170413_141448") as string,
					Desc = FindResource("Text_170413_141457") as string,
					pwd = 111
				};
			}
			this.DataContext = conElement;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is never cancelled here, and saving runs whether or not anything changed.
			if (IsNew)
				ConElementList.getInstance().Add(conElement);
			ConElementList.getInstance().Save();
		}
	}
}
