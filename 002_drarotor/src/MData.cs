using System;

namespace drarotor
{
    /// <summary>
    /// One result row of a log query: the time stamp and one double per selected column. Slot 0
    /// belongs to the dt column (readers put the ticks there), the values start at slot 1.
    /// </summary>
    public class MData
    {
        private double[] values;

        public MData(int fieldCount)
        {
            values = new double[fieldCount];
            columncount = fieldCount;
        }

        public int columncount { get; set; }

        public DateTime dt { get; set; }

        public double this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public string TimeText { get { return dt.ToString("HH:mm:ss"); } }

        public string DateText { get { return dt.ToShortDateString(); } }
    }
}
