/*
 * Code-behind for a window that only loads its XAML-defined content.
 */
using System.Windows;

namespace braroVio.contr
{
	public partial class BlockListWindow : Window
	{
		public BlockListWindow()
		{
			this.InitializeComponent();
		}

	}
}
