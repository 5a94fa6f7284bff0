/*
 * Holds one timestamped sample of 17 numeric columns and tracks each column's extremes across
 * samples. DiagramDataSet stores the values, gives text views of its capture time and turns the
 * first ten columns into pie slices scaled by the sum of the first sixteen.
 * DiagramDataStatisticSet takes samples through UpdateMinMax and records each column's lowest and
 * highest value with the sample time at which it appeared.
 */
using System;
using umsr_port.Controls;

namespace braroVio.iopropertycontrol
{
	public class DiagramDataStatisticSet
	{
		/// <summary>
		/// Per-column arrays indexed 0 to 16, matching the 17 entries of DiagramDataSet.Column;
		/// ResetData never touches Use or Titel.
		/// </summary>
		public double[] MinVal = new double[17];
		public double[] MaxVal = new double[17];
		public DateTime[] MinValTime = new DateTime[17];
		public DateTime[] MaxValTime = new DateTime[17];
		public bool[] Use = new bool[17];
		public string[] Titel = new string[17];

		public DiagramDataStatisticSet()
		{
			ResetData();
		}

		public void ResetData()
		{
			for (int i = 0; i < 17; i++)
			{
				// Starting from the opposite extremes makes the first sample passed to
				// UpdateMinMax replace both the minimum and the maximum of every column; until
				// then the timestamps keep the reset time.
				MinVal[i] = double.MaxValue;
				MaxVal[i] = double.MinValue;
				MinValTime[i] = MaxValTime[i] = DateTime.Now;
			}
		}

		public void UpdateMinMax(DiagramDataSet ds)
		{
			for (int i = 0; i < 17; i++)
			{
				// Comparisons are strict, so a later equal value keeps the earlier timestamp; ds
				// must hold at least 17 columns or the indexer throws.
				if (MinVal[i] > ds[i])
				{
					MinVal[i] = ds[i];
					MinValTime[i] = ds.dt;
				}
				if (MaxVal[i] < ds[i])
				{
					MaxVal[i] = ds[i];
					MaxValTime[i] = ds.dt;
				}
			}
		}
	}

	public class DiagramDataSet
	{
		public double[] Column;

		public string dtstring
		{
			get { return dt.ToString("HH:mm:ss"); }
		}

		public TimeSpan ts { get; set; }

		/// <summary>
		/// Assignments are discarded; the value always follows ts in seconds, e.g. 1.5 for a ts of
		/// 1500 ms.
		/// </summary>
		public double tins
		{
			get { return ts.TotalSeconds; }
			set { }
		}

		public string TimeText
		{
			get { return dt.ToString("HH:mm:ss"); }
		}

		public string DateText
		{
			get { return dt.ToShortDateString(); }
		}

		public double this[int index]
		{
			get { return Column[index]; }
			set { Column[index] = value; }
		}

		public DateTime dt = DateTime.Now;

		public DiagramDataSet()
		{
			dt = DateTime.Now;
			Column = new double[17];
		}

		public double Total
		{
			get
			{
				double sum = 0;
				// Sums columns 0 to 15 only; column 16 is left out of the total.
				for (int i = 0; i < 16; i++)
				{
					sum += Column[i];
				}
				return sum;
			}
		}

		public double Column0 { get { return Column[0]; } set { Column[0] = value; } }
		public double Column1 { get { return Column[1]; } set { Column[1] = value; } }
		public double Column2 { get { return Column[2]; } set { Column[2] = value; } }
		public double Column3 { get { return Column[3]; } set { Column[3] = value; } }
		public double Column4 { get { return Column[4]; } set { Column[4] = value; } }
		public double Column5 { get { return Column[5]; } set { Column[5] = value; } }
		public double Column6 { get { return Column[6]; } set { Column[6] = value; } }
		public double Column7 { get { return Column[7]; } set { Column[7] = value; } }
		public double Column8 { get { return Column[8]; } set { Column[8] = value; } }
		public double Column9 { get { return Column[9]; } set { Column[9] = value; } }
		public double Column10 { get { return Column[10]; } set { Column[10] = value; } }
		public double Column11 { get { return Column[11]; } set { Column[11] = value; } }
		public double Column12 { get { return Column[12]; } set { Column[12] = value; } }
		public double Column13 { get { return Column[13]; } set { Column[13] = value; } }
		public double Column14 { get { return Column[14]; } set { Column[14] = value; } }
		public double Column15 { get { return Column[15]; } set { Column[15] = value; } }

		public PieParts[] GetPieparts()
		{
			if (Column == null)
				return null;

			double total = Total;
			// With a zero total the factor stays at double.MaxValue instead of dividing by zero.
			double factor = double.MaxValue;
			if (total != 0)
				factor = 360 / total;

			// Only columns 0 to 9 get slices while Total also counts columns 10 to 15, so the
			// slices fill 360 degrees only when those six columns sum to zero.
			PieParts[] parts = new PieParts[10];
			double angle = 0;
			for (int i = 0; i < 10; i++)
			{
				parts[i] = new PieParts();
				parts[i].Value = Column[i];
				parts[i].Color = QResetConfigControl.colors[i];
				parts[i].Name = string.Format("Column {0}", i);
				parts[i].StartAngle = angle;
				// Slices are laid end to end: with a total of 40 the factor is 9, so a column of
				// 10 spans 90 degrees and its Desc reads 25.00%.
				parts[i].EndAngle = angle + Column[i] * factor;
				angle = parts[i].EndAngle;
				parts[i].Desc = string.Format("{0:F4} €\n{1:F2}%", Column[i], Column[i] * 100 / total);
			}
			return parts;
		}
	}
}
