/*
 * User control that fills its data grid with a PortOptionsEntryList built from a pmSystem, which
 * callers supply through UpdateData.
 */
using System.Windows;
using System.Windows.Controls;
using umsr_port.pm;

namespace umsr_port.Controls
{
	/// <summary>
	/// Interaktionslogik für PortOptionsControl.xaml
	/// </summary>
	public partial class PortOptionsControl : UserControl
	{

		public PortOptionsControl()
		{
			InitializeComponent();
		}


		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			bool dm = System.ComponentModel.DesignerProperties.GetIsInDesignMode(this);

		}

		public void UpdateData(pmSystem pmsys)
		{
			// Each call replaces the grid's ItemsSource with a newly built list instead of
			// changing the existing one.
			entryDataGrid.ItemsSource = new PortOptionsEntryList(pmsys);
		}
	}
}
