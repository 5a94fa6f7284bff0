/*
 * Maps a two-point calibration onto a straight line and announces changes through PropertyChanged.
 * Current, resistor and gain feed CalcX1X2Value, which sets X1 and X2; the X and Y points feed
 * CalcPolynomParam, which fits y = a0 + a1·x. Setters skip unchanged values, so only real changes
 * recompute and notify.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace braroVio.iopropertycontrol
{
	public class ISenCalcDataSet : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		private double _x1 = 0;
		private double _x2 = 0;

		private double _y1 = 0;
		private double _y2 = 0;

		/// <summary>
		/// Stored unscaled; I1 and I2 expose them times 1000.
		/// </summary>
		private double i1 = 0.004;
		private double i2 = 0.020;

		private double _resistor = 5;
		private double _gain = 20;

		/// <summary>
		/// Y2 is set while X1 and X2 are both 0, so a1 is briefly infinite until the calls below
		/// supply distinct points.
		/// </summary>
		public ISenCalcDataSet()
		{
			Y2 = 10;
			CalcX1X2Value();
			CalcPolynomParam();
		}

		public double I1
		{
			get
			{
				return i1 * 1000.0;
			}
			set
			{
				// Compared after dividing, so setting 4 matches the default 0.004.
				if(i1 == value / 1000.0)
				{
					return;
				}
				i1 = value / 1000.0;
				CalcX1X2Value();
				OnPropertyChanged(new PropertyChangedEventArgs("I1"));
			}
		}

		public double I2
		{
			get
			{
				return i2 * 1000.0;
			}
			set
			{
				if(i2 == value / 1000.0)
				{
					return;
				}
				i2 = value / 1000.0;
				CalcX1X2Value();
				OnPropertyChanged(new PropertyChangedEventArgs("I2"));
			}
		}

		public double X1
		{
			get
			{
				return _x1;
			}
			set
			{
				if(_x1 == value)
				{
					return;
				}
				_x1 = value;
				CalcPolynomParam();
				OnPropertyChanged(new PropertyChangedEventArgs("X1"));
			}
		}

		public double X2
		{
			get
			{
				return _x2;
			}
			set
			{
				if(_x2 == value)
				{
					return;
				}
				_x2 = value;
				CalcPolynomParam();
				OnPropertyChanged(new PropertyChangedEventArgs("X2"));
			}
		}

		public double Y1
		{
			get
			{
				return _y1;
			}
			set
			{
				if(_y1 == value)
				{
					return;
				}
				_y1 = value;
				CalcPolynomParam();
				OnPropertyChanged(new PropertyChangedEventArgs("Y1"));
			}
		}

		public double Y2
		{
			get
			{
				return _y2;
			}
			set
			{
				if(_y2 == value)
				{
					return;
				}
				_y2 = value;
				CalcPolynomParam();
				OnPropertyChanged(new PropertyChangedEventArgs("Y2"));
			}
		}

		/// <summary>
		/// Auto-properties; CalcX1X2Value raises their notifications.
		/// </summary>
		public double Ur1 { get; set; }
		public double Ur2 { get; set; }

		public double Resistor
		{
			get
			{
				return _resistor;
			}
			set
			{
				if(_resistor == value)
				{
					return;
				}
				_resistor = value;
				CalcX1X2Value();
				OnPropertyChanged(new PropertyChangedEventArgs("Resistor"));
			}
		}

		public double Gain
		{
			get
			{
				return _gain;
			}
			set
			{
				if(_gain == value)
				{
					return;
				}
				_gain = value;
				CalcX1X2Value();
				OnPropertyChanged(new PropertyChangedEventArgs("Gain"));
			}
		}

		/// <summary>
		/// Defaults give X1 = 5·0.004·20 = 0.4 and X2 = 2.0; each goes through its setter, so the
		/// line is refit after X1 using the old X2, then again.
		/// </summary>
		public void CalcX1X2Value()
		{
			X1 = Resistor * i1 * Gain;
			X2 = Resistor * i2 * Gain;
			Ur1 = Resistor * i1;
			Ur2 = Resistor * i2;
			OnPropertyChanged(new PropertyChangedEventArgs("Ur1"));
			OnPropertyChanged(new PropertyChangedEventArgs("Ur2"));
		}

		public double a0 { get; set; }
		public double a1 { get; set; }
		public double a2 { get; set; }

		public void CalcPolynomParam()
		{
			//Linear
			a1 = (Y2 - Y1) / (X2 - X1);
			// Defaults give a1 = 10/(2.0 − 0.4) = 6.25 and a0 = −6.25·0.4 = −2.5; equal X values
			// make the coefficients infinite or NaN.
			a0 = Y1 - a1 * X1;
			// Quadratic term stays zero.
			a2 = 0;

			OnPropertyChanged(new PropertyChangedEventArgs("a0"));
			OnPropertyChanged(new PropertyChangedEventArgs("a1"));
			OnPropertyChanged(new PropertyChangedEventArgs("a2"));
		}
	}
}
