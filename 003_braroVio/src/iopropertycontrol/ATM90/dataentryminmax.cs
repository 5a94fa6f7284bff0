/*
 * Tracks the smallest and largest values passed to Update, together with the time each extreme was
 * reached. It raises change notifications for the extremes and for the summary text ValText. Reset
 * restarts tracking and records the start time in dt.
 */
using System;
using System.ComponentModel;

namespace braroVio.iopropertycontrol.ATM90
{
	public class dataentryminmax: INotifyPropertyChanged
	{
		public DateTime dt;
		public DateTime dtmin;
		public DateTime dtmax;

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, e);
		}

		private double _maxval,_minval;

		public double ValueMin
		{
			get { return _minval; }
			set
			{
				// Only a lower value is stored; larger values are ignored, so the setter can only
				// extend the minimum.
				if (_minval > value)
				{
					_minval = value; dtmin = DateTime.Now;
					OnPropertyChanged(new PropertyChangedEventArgs("ValueMin"));
					OnPropertyChanged(new PropertyChangedEventArgs("ValText"));
				}
			}
		}
		public double ValueMax
		{
			get { return _maxval; }
			set
			{
				if (_maxval < value)
				{
					_maxval = value; dtmax = DateTime.Now;
					OnPropertyChanged(new PropertyChangedEventArgs("ValueMax"));
					OnPropertyChanged(new PropertyChangedEventArgs("ValText"));
				}
			}
		}
		/// <summary>
		/// Example: after Reset, Update(5) sets both the minimum and the maximum to 5. A following
		/// Update(3) lowers only the minimum.
		/// </summary>
		public void Update(double nv)
		{
			ValueMin = nv; ValueMax = nv;
		}

		public String ValText
		{
			get
			{
				// dt is the reset time, printed after "seit".
				return (Name + ":" + " Min: " + _minval.ToString("0.##") + " " + Unit + " (" + dtmin.ToLongTimeString() + ")" + "  Max: " + _maxval.ToString("0.##") + "  " + Unit + " (" + dtmax.ToLongTimeString() + ")" + "   Delta: " + Math.Abs(_maxval - _minval).ToString("0.##") + " " + Unit + "  seit " + dt);
			}
		}
		public String Unit="";
		public String Name="";
		
		public dataentryminmax()
		{
			Reset();
		}
		public dataentryminmax(String name,String unit)
		{
			Name = name;Unit = unit;
			Reset();
		}
		public void Reset()
		{
			// The extremes start at the opposite ends of the double range, so the first Update
			// replaces both.
			_maxval = Double.MinValue; _minval = Double.MaxValue;dt = dtmin = dtmax = DateTime.Now;
			OnPropertyChanged(new PropertyChangedEventArgs("ValueMin"));
			OnPropertyChanged(new PropertyChangedEventArgs("ValueMax"));
			OnPropertyChanged(new PropertyChangedEventArgs("ValText"));
		}


	}
}
