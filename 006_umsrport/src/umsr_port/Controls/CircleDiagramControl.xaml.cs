/*
 * Shows a pie chart with a legend and a total. SetData binds an array of PieParts to the chart and
 * sums their values. It copies each slice's value into the legend entry whose Id indexes that
 * array, and writes the total onto the first legend entry. The legend list must be assigned before
 * the Loaded event, because the Loaded handler binds it then. Double-clicking opens a
 * CircleDiagramWindow with the same data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace umsr_port.Controls
{
	/// <summary>
	/// Legend row whose ValueText joins Value, formatted with Format, to the unit in Einheit;
	/// changes raise PropertyChanged so bound texts refresh.
	/// </summary>
	public class LegendObj : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			PropertyChanged?.Invoke(this, e);
		}

		string _name = "";
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Name"));
			}
		}

		Color _col = Colors.Black;
		public Color Color
		{
			get { return _col; }
			set
			{
				_col = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Color"));
			}
		}

		int _ID = 0;
		/// <summary>
		/// Raises no change notification; SetData uses it as an index into the data array.
		/// </summary>
		public int Id
		{
			get { return _ID; }
			set { _ID = value; }
		}

		double _val = 0;
		public double Value
		{
			get { return _val; }
			set
			{
				_val = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Value"));
				// ValueText is computed, so it is announced here; changing Format or Einheit does
				// not announce ValueText.
				OnPropertyChanged(new PropertyChangedEventArgs("ValueText"));
			}
		}

		public string ValueText
		{
			get {
				return Value.ToString(Format) + " " + Einheit; }
		}

		string _format = "";

		public string Format
		{
			// An empty format falls back to "F3" and stores it, so 2.5 shows as "2.500".
			get { if (_format.Length == 0) _format = "F3";
				return _format; }
			set
			{
				_format = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Format"));

			}
		}

		string _einheit = "";

		public string Einheit
		{
			get { return _einheit; }
			set
			{
				_einheit = value; OnPropertyChanged(new PropertyChangedEventArgs("Einheit"));
			}
		}

		string _totalText;

		/// <summary>
		/// Only the first legend entry receives a total, set by SetData.
		/// </summary>
		public string TotalText
		{
			get { return _totalText; }
			set
			{
				_totalText = value; OnPropertyChanged(new PropertyChangedEventArgs("TotalText"));
			}
		}


	}

	/// <summary>
	/// Interaction logic for CircleDiagramControl.xaml
	/// </summary>
	public partial class CircleDiagramControl : UserControl, INotifyPropertyChanged
	{
		public List<LegendObj> legende;
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			PropertyChanged?.Invoke(this, e);
		}

		/// <summary>
		/// When false, a double-click opens no window.
		/// </summary>
		public bool IsControl = true;

		public CircleDiagramControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Raised at the end of SetData, and only when a non-empty legend is present.
		/// </summary>
		public event Action<PieParts[]> SetDataEvent;

		public void SetData(PieParts[] data)
		{
			PiChartCtrl.ItemsSource = data;
			var gesamt = 0.0;
			foreach (var item in data)
			{
				gesamt += item.Value;
			}

            // Without a legend the chart still updates, but no total is written and SetDataEvent
            // is not raised.
            if (legende == null || legende.Count == 0)
                return;

            foreach (var item in legende)
            {
                // Id must be a valid index into data, or this throws; a legend entry with Id 2
                // takes data[2].Value.
                item.Value = data[item.Id].Value;
            }
            // The total always uses "F3", whatever Format says; slices of 1.2 and 3 give "4.200"
            // plus the unit.
            legende[0].TotalText = gesamt.ToString("F3") + " " + legende[0].Einheit;

			SetDataEvent?.Invoke(data);
		}

		public string TitelLabel { get; set; }

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			
			// The legend is read once at load, so a list assigned later is not shown.
			if(legende!=null)
			{
				LegendCtrl.ItemsSource = legende;
				if(legende.Count>0)
				GesamtTB.DataContext = legende[0];
			}
			TitelTB.Text = TitelLabel;
		}

		private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (!IsControl)
				return;

			// Only an array passed in through SetData is forwarded to the window.
			if (!(PiChartCtrl.ItemsSource is PieParts[]))
				return;

			var wnd = new CircleDiagramWindow {
				parent = this
			}; 
			wnd.SetData(PiChartCtrl.ItemsSource as PieParts[], legende,TitelLabel);
			wnd.ShowDialog();
		}
	}
}
