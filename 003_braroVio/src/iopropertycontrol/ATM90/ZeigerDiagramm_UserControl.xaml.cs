/*
 * Draws three voltage and three current pointers outward from a fixed centre at (200,200) of a
 * canvas, and shows the mouse position in polar form. UpdateView takes one data entry and scales
 * the voltage lengths to the largest voltage and the current lengths to the largest current. It
 * converts each length and angle pair with PolarInKartesisch and moves each pointer's end point.
 * Two bool flags each have an inverted companion property for binding. UserControl_Loaded points
 * WinkelangabeCB and MainCanvas at this control so their bindings see those properties.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;


namespace braroVio.iopropertycontrol.ATM90
{

	public partial class ZeigerDiagramm_UserControl : UserControl, INotifyPropertyChanged
	{

		/// <summary>
		/// Chooses whether UpdateView negates the B and C voltage angles before drawing.
		/// </summary>
		private bool _absolutWinkelangabe = false;
		/// <summary>
		/// Set from the sign of UAngleB on every UpdateView call.
		/// </summary>
		private bool _rechtsdrehend = false;


		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, e);
		}


		public ZeigerDiagramm_UserControl()
		{
			this.InitializeComponent();

		}
		public bool AbsolutWinkelangabe
		{
			get { return _absolutWinkelangabe; }
			set
			{
				_absolutWinkelangabe = value;
				OnPropertyChanged(new PropertyChangedEventArgs("AbsolutWinkelangabe"));
				// RelativWinkelangabe is derived from the same field, so bindings to it must be
				// told to refresh as well.
				OnPropertyChanged(new PropertyChangedEventArgs("RelativWinkelangabe"));
			}
		}
		/// <summary>
		/// Read-only inverse of AbsolutWinkelangabe.
		/// </summary>
		public bool RelativWinkelangabe
		{
			get { return !_absolutWinkelangabe; }
			set { }
		}
		public bool Rechtsdrehend
		{
			get { return _rechtsdrehend; }
			set
			{
				_rechtsdrehend = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Rechtsdrehend"));
				OnPropertyChanged(new PropertyChangedEventArgs("Linksdrehend"));
			}
		}
		/// <summary>
		/// Read-only inverse of Rechtsdrehend, refreshed by the Rechtsdrehend setter.
		/// </summary>
		public bool Linksdrehend
		{
			get { return !_rechtsdrehend; }
			set { }
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Collapses the voltage pointers to zero length at the centre until the first
			// UpdateView.
			Poiter_U_L1.X2 = 200;
			Poiter_U_L1.Y2 = 200;
			Poiter_U_L2.X2 = 200;
			Poiter_U_L2.Y2 = 200;
			Poiter_U_L3.X2 = 200;
			Poiter_U_L3.Y2 = 200;

			WinkelangabeCB.DataContext = this;
			MainCanvas.DataContext = this;
		}

		public void PolarInKartesisch(double r, double p, out double x, out double y)
		{
			x = 1;
			y = 1;

			// Wandlung in rad
			double rad = 2 * Math.PI / 360;

			// The angle is negated because canvas Y grows downward, so positive angles turn
			// counter-clockwise on screen. Example: r=100, p=90 gives x≈0, y=-100, and the
			// caller's +200 offset puts the end point at (200,100), straight above the centre.
			x = r * Math.Cos(p * rad * -1);
			y = r * Math.Sin(p * rad * -1);
		}

		public void KartesischInPolar(double x, double y, out double r, out double p)
		{

			//Winkel im Bogenmaß berechnen
			r = Math.Sqrt(x * x + y * y);
			// With r at zero, x/r would be 0/0 and Acos would give NaN. The tiny radius gives p =
			// 0 instead.
			if (r == 0)
				r = 0.000000001;
			// Acos only returns 0 to 180 degrees, so the caller must choose the sign of the angle
			// from y.
			p = Math.Acos(x / r);

			//Umrechnung in Grad (360°=2*π)
			p = p / (2 * Math.PI) * 360;
		}

		//Aktualisierung der Anzeige
		public void UpdateView(ndataentry set)
		{
			// Read before the negation below, so it reflects the angle as delivered.
			Rechtsdrehend = set.UAngleB > 0;
			if (AbsolutWinkelangabe)
			{
				set.UAngleB *= -1;
				set.UAngleC *= -1;
			}
		

			//Anpassung der Größe der Spannungspfeile im Verhältnis zu den Spannungen
			double max = (Math.Max(set.UrmsA, set.UrmsB));
			max = (Math.Max(max, set.UrmsC));
			// Guards the division below when all three voltages are zero; every voltage pointer
			// then has length 0.
			if (max == 0)
				max = 1;

			double x, y;
			// The largest voltage maps to 200 units. Example: UrmsA=230, UrmsB=115 gives lengths
			// 200 and 100.
			PolarInKartesisch(set.UrmsA * 200 / max, set.UAngleA, out x, out y);
			Poiter_U_L1.X2 = x + 200;
			Poiter_U_L1.Y2 = y + 200;

			PolarInKartesisch(set.UrmsB * 200 / max, set.UAngleB, out x, out y);
			Poiter_U_L2.X2 = x + 200;
			Poiter_U_L2.Y2 = y + 200;

			PolarInKartesisch(set.UrmsC * 200 / max, set.UAngleC, out x, out y);
			Poiter_U_L3.X2 = x + 200;
			Poiter_U_L3.Y2 = y + 200;

			//Anpassung der Größe der Strompfeile im Verhältnis zu den Strömen
			double max2 = (Math.Max(set.IrmsA, set.IrmsB));
			// max2 is not guarded against zero, but a current pointer is drawn only when its
			// current exceeds 0.030, which makes max2 positive whenever it is used.
			max2 = (Math.Max(max2, set.IrmsC));

			//Anzeige wird nur aktualisiert, wenn es signifikante Zahlenunterschiede gibt
			//Reset der Anzeige
			Poiter_I_L1.X2 = 200;
			Poiter_I_L1.Y2 = 200;
			Poiter_I_L2.X2 = 200;
			Poiter_I_L2.Y2 = 200;
			Poiter_I_L3.X2 = 200;
			Poiter_I_L3.Y2 = 200;

			//Aktualisierung der Strompfeile durch die Stromzahlen
			if (set.IrmsA > 0.030)
			{
				// A current pointer's angle is its voltage angle plus the phase angle PAngleA.
				PolarInKartesisch(set.IrmsA * 200 / max2, set.UAngleA + set.PAngleA, out x, out y);
				Poiter_I_L1.X2 = x + 200;
				Poiter_I_L1.Y2 = y + 200;
			}

			if (set.IrmsB > 0.030)
			{
				PolarInKartesisch(set.IrmsB * 200 / max2, set.UAngleB + set.PAngleB, out x, out y);
				Poiter_I_L2.X2 = x + 200;
				Poiter_I_L2.Y2 = y + 200;
			}

			if (set.IrmsC > 0.030)
			{
				PolarInKartesisch(set.IrmsC * 200 / max2, set.UAngleC + set.PAngleC, out x, out y);
				Poiter_I_L3.X2 = x + 200;
				Poiter_I_L3.Y2 = y + 200;
			}
		}

		private void Canvas_MouseMove(object sender, MouseEventArgs e)
		{

			if (!(sender is Canvas c))
			{
				CursorTB.Text = "";
				return;
			}
			c.Cursor = Cursors.Cross;
			double Winkel;
			double Radius;

			// Both coordinates are shifted so that the centre (200,200) becomes the origin.
			double y1 = e.GetPosition(c).Y - 200;
			double x1 = e.GetPosition(c).X - 200;
			KartesischInPolar(x1, y1, out Radius, out Winkel);
			// A radius of 200 units is shown as 100%.
			Radius = Radius / 2;

			// The cursor is below the centre when y1 is positive, so the angle is made negative,
			// giving -180 to 180 degrees. Example: x1=0, y1=100 shows -90°.
			if (y1 > 0) { Winkel = Winkel * -1; }

			CursorTB.Text = " value= " + Radius.ToString("F1") + "%" + ";    corner= " + Winkel.ToString("F1") + "°";
		}

	}


}
