/*
 * Keeps a running maximum or minimum, chosen at construction, of values assigned to Value, storing
 * only values that beat the current one, stamping when it changed and notifying Value and ValText
 * listeners; Reset restores the starting sentinel.
 */
using System;
using System.ComponentModel;

namespace braroVio.iopropertycontrol.ATM90
{
	public class pdataentryminmax : INotifyPropertyChanged
	{
		private bool IsMax;

		private double _val;

		public DateTime dt;

		public string Unit = "";

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}

		public double Value
		{
			get
			{
				return this._val;
			}
			set
			{
				if (this.IsMax)
				{
					// Equal values are rejected too, so the timestamp keeps the first time the
					// extreme was reached.
					if (value <= this._val)
					{
						return;
					}
				}
				else if (value >= this._val)
				{
					return;
				}
				this._val = value;
				this.dt = DateTime.Now;
				this.OnPropertyChanged(new PropertyChangedEventArgs("Value"));
				this.OnPropertyChanged(new PropertyChangedEventArgs("ValText"));
			}
		}

		public string ValText
		{
			get
			{
				return string.Format("{0} ({1})", this._val, this.dt.ToLongTimeString());
			}
		}

		/// <summary>
		/// Leaves min mode with the value at 0 and no Reset, so only negative values are kept.
		/// </summary>
		public pdataentryminmax()
		{
		}

		public pdataentryminmax(bool Max, string unit)
		{
			this.Unit = unit;
			this.IsMax = Max;
			this.Reset();
		}

		public void Reset()
		{
			if (this.IsMax)
			{
				// A sentinel, so a first value such as 5 exceeds it and is stored.
				this._val = double.MinValue;
			}
			else
			{
				this._val = double.MaxValue;
			}
			this.dt = DateTime.Now;
		}
	}
}
