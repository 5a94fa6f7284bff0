/*
 * Describes one pie slice: name, description, color, start and end angle, and value. Each setter
 * raises PropertyChanged so chart bindings refresh.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace umsr_port.Controls
{
	public class PieParts : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			PropertyChanged?.Invoke(this,e);
		}

		string _name = "";
		public string Name {
			get { return _name; }
			set { _name = value; OnPropertyChanged(new PropertyChangedEventArgs("Name")); }
		}

		string _desc = "";
		public string Desc
		{
			get { return _desc; }
			// tooltip mirrors Desc, so it is announced together with it.
			set { _desc = value; OnPropertyChanged(new PropertyChangedEventArgs("Desc"));OnPropertyChanged(new PropertyChangedEventArgs("tooltip")); }
		}

		public string tooltip
		{
			get { return Desc; }
		}

		Color _col = Colors.Black;
		public Color Color
		{
			get { return _col; }
			set { _col = value; OnPropertyChanged(new PropertyChangedEventArgs("Color")); }
		}

		double _sa = 0.0;
		public double StartAngle
		{
			get { return _sa; }
			set { _sa = value; OnPropertyChanged(new PropertyChangedEventArgs("StartAngle")); }
		}

		double _ea = 0.0;
		public double EndAngle
		{
			get { return _ea; }
			set { _ea = value; OnPropertyChanged(new PropertyChangedEventArgs("EndAngle")); }
		}

		/// <summary>
		/// True only when the span exceeds 0.1; for example, 10 to 10.05 gives false. It raises no
		/// notification of its own when the angles change.
		/// </summary>
		public bool HasValue
		{
			get { return EndAngle - StartAngle > 0.1; }
		}

		double _val = 0.0;
		/// <summary>
		/// Value is stored independently; nothing here derives the angles from it.
		/// </summary>
		public double Value
		{
			get { return _val; }
			set { _val = value; OnPropertyChanged(new PropertyChangedEventArgs("Value")); }
		}


	}
}
