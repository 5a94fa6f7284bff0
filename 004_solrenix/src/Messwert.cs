using System;
using System.Globalization;

namespace solrenix
{
    /// <summary>
    /// One reading of all log columns. Column 0 holds DateTime ticks (a boxed long), columns 1 to
    /// columncount-1 the values as boxed doubles. columnc is the argument array of
    /// string.Format(InsertScript2, ...), so it must stay an object[].
    /// </summary>
    public class Messwert
    {
        /// <summary>
        /// Set by LoggerConfig.UpdateScripts to RowList.Count (row 0 is the time column).
        /// </summary>
        public static int columncount;

        public object[] columnc;

        /// <summary>
        /// True only when the reply held one value per log row.
        /// </summary>
        public bool isInit = false;

        /// <summary>
        /// Every column a boxed 0.0, so CreateMean can add to it.
        /// </summary>
        public Messwert()
        {
            columnc = new object[columncount];
            for (int i = 0; i < columncount; i++)
                columnc[i] = 0.0;
        }

        /// <summary>
        /// Parses the device's reply to the UDP log request "l": the fields are separated by tab
        /// (or ';' as in the device's log files), the first is the device time code, which is
        /// replaced by DateTime.Now.Ticks; the others are numbers in invariant culture. A null,
        /// short or unparsable reply leaves isInit false and the values at 0.0.
        /// </summary>
        public Messwert(string reply) : this()
        {
            if (columncount > 0)
                columnc[0] = DateTime.Now.Ticks;
            if (reply == null || columncount == 0)
                return;

            string[] fields = reply.Trim('\0', '\r', '\n', ' ', '\t', ';').Split('\t', ';');
            if (fields.Length != columncount)
                return;

            object[] values = new object[columncount];
            values[0] = columnc[0];
            for (int i = 1; i < columncount; i++)
            {
                double d;
                if (!double.TryParse(fields[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return;
                values[i] = d;
            }
            columnc = values;
            isInit = true;
        }

        public object this[int i]
        {
            get { return columnc[i]; }
            set { columnc[i] = value; }
        }

        /// <summary>
        /// The protocol line: the time of column 0, then the values separated by tabs.
        /// </summary>
        public override string ToString()
        {
            string[] s = new string[columnc.Length];
            for (int i = 0; i < columnc.Length; i++)
            {
                if (i == 0 && columnc[0] is long)
                    s[0] = new DateTime((long)columnc[0]).ToString("HH:mm:ss");
                else
                    s[i] = Convert.ToString(columnc[i], CultureInfo.InvariantCulture);
            }
            return string.Join("\t", s);
        }
    }
}
