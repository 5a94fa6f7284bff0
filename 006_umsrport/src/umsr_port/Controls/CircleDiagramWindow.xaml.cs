using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace umsr_port.Controls
{
	/// <summary>
	/// Interaktionslogik für CircleDiagramWindow.xaml
	/// </summary>
	public partial class CircleDiagramWindow : Window
	{
		/// <summary>
		/// Must be set before the window loads, otherwise no update subscription is made and only
		/// data passed to SetData is shown.
		/// </summary>
		public CircleDiagramControl parent;

		public CircleDiagramWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// alle Daten setzen
		/// </summary>
		/// <param name="data">Tortendiagramm Daten</param>
		/// <param name="leg">Legende</param>
		/// <param name="label">Titel</param>
		public void SetData(PieParts[] data, List<LegendObj> leg, string label)
		{
			DiagramCtrl.IsControl = false;
			DiagramCtrl.legende = leg;
			DiagramCtrl.SetData(data);
			DiagramCtrl.TitelLabel = label;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Paired with the unsubscribe in Window_Unloaded so the parent's event stops updating
			// this window once it is unloaded.
			if (parent != null) parent.SetDataEvent += parent_SetDataEvent;
		}

		/// <summary>
		/// daten setzen callback
		/// </summary>
		/// <param name="obj"></param>
		private void parent_SetDataEvent(PieParts[] obj)
		{
			DiagramCtrl.SetData(obj);
		}

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			if (parent != null) parent.SetDataEvent -= parent_SetDataEvent;
		}
	}
}
