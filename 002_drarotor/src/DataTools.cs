/*
 * Reads rows from a SQLite log database into lists of MData. The first selected column must be an
 * integer tick count (DateTime.Ticks), and the remaining columns are numeric values. Each method
 * opens its own connection from the file name, sets WAL journaling and NORMAL sync, and builds the
 * query by inserting the caller's column list into a format string. For each row, column 0 becomes
 * md.dt and columns 1..n go to md[i] as doubles. GetDayData and GetData select by a tick range,
 * while GetRawData and GetEventData page newest-first in blocks of 5000 through the tables mv and
 * emv; each method handles errors differently.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace drarotor
{
    public class DataTools
    {
        /// <summary>
        /// Returns the mv rows whose dt lies strictly between midnight and 23:59:59 of date's
        /// calendar day, ignoring the time part of date. Exceptions are rethrown to the caller, and
        /// unlike the other readers md[0] is not filled here.
        /// </summary>
        public static List<MData> GetDayData(string dbname, string selectstring, DateTime date)
        {
            List<MData> _res = new List<MData>();
            // Switches the calling thread to en-US, and the change stays in effect after the
            // method returns.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                SQLiteConnection conn = new SQLiteConnection();
                SQLiteCommand command = new SQLiteCommand(conn);
                // A newly created connection is closed, so this block always runs and opens it.
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    conn.ConnectionString = "Data Source=" + dbname;
                    conn.Open();
                    command.CommandText = "PRAGMA journal_mode = WAL";
                    command.ExecuteNonQuery();
                    command.CommandText = "PRAGMA synchronous = NORMAL";
                    command.ExecuteNonQuery();
                }

                // The strict > and < exclude rows at exactly these two ticks, so a row stamped at
                // midnight itself, or after 23:59:59 in the day's final second, is not returned.
                long t0 = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0).Ticks;
                long t1 = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59).Ticks;
                
                // In SQLite & is bitwise AND; each comparison yields 0 or 1, so the result equals
                // a logical AND.
                string sqlstring = string.Format("Select {0} from mv Where (dt>{1}) & (dt <{2}) ", selectstring, t0, t1);

                using (SQLiteCommand SQR_command = new SQLiteCommand(sqlstring, conn))
                {
                    SQR_command.CommandText = "PRAGMA journal_mode = WAL";
                    SQR_command.ExecuteNonQuery();
                    SQR_command.CommandText = "PRAGMA synchronous = NORMAL";
                    SQR_command.ExecuteNonQuery();
                    SQR_command.CommandText = sqlstring;
                    using (SQLiteDataReader DataSet = SQR_command.ExecuteReader())
                    {
                        while (DataSet.Read())
                        {
                            // GetInt64(0) requires the first selected column to hold an integer
                            // tick count.
                            MData md = new MData(DataSet.FieldCount);
                            md.dt = new DateTime(DataSet.GetInt64(0));
                            for (int i = 1; i < DataSet.FieldCount; i++)
                            {
                                // Unlike the other readers there is no IsDBNull check here, so a
                                // NULL value makes GetDouble fail and the exception reaches the
                                // caller.
                                md[i] = DataSet.GetDouble(i);
                            }
                            _res.Add(md);
                        }
                    }
                }

                command.CommandText = sqlstring;
                command.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception)
            {
                throw;
            }

            return _res;
        }
        /// <summary>
        /// Returns page Skip of mv, newest rows first, with 5000 rows per page: Skip 0 gives rows
        /// 1–5000, and Skip 2 gives OFFSET 10000, which is rows 10001–15000. On any exception the
        /// message is shown in a MessageBox and the rows read so far are returned.
        /// </summary>
        public static List<MData> GetRawData(string dbname, string selectstring, int Skip)
        {
            List<MData> _res = new List<MData>();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                SQLiteConnection conn = new SQLiteConnection();
                conn.ConnectionString = "Data Source=" + dbname;
                conn.Open();
                string sqlstring = string.Format("Select {0} from mv  Order By dt DESC LIMIT 5000 OFFSET {1}", selectstring, Skip * 5000);
                using (SQLiteCommand SQR_command = new SQLiteCommand(sqlstring, conn))
                {
                    SQR_command.CommandText = "PRAGMA journal_mode = WAL";
                    SQR_command.ExecuteNonQuery();
                    SQR_command.CommandText = "PRAGMA synchronous = NORMAL";
                    SQR_command.ExecuteNonQuery();
                    SQR_command.CommandText = sqlstring;
                    using (SQLiteDataReader DataSet = SQR_command.ExecuteReader())
                    {
                        while (DataSet.Read())
                        {
                            MData md = new MData(DataSet.FieldCount);
                            md.dt = new DateTime(DataSet.GetInt64(0));
                            // The tick count is also kept as a double in md[0].
                            md[0] = DataSet.GetInt64(0);
                            for (int i = 1; i < DataSet.FieldCount; i++)
                            {
                                if (!DataSet.IsDBNull(i)) md[i] = DataSet.GetDouble(i);
                            }
                            _res.Add(md);
                        }

                    }
                }
                conn.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

            return _res;
        }

        /// <summary>
        /// Uses the same paging as GetRawData but over table emv. Exceptions are swallowed
        /// silently, so an error yields an empty or partial list with no indication.
        /// </summary>
        public static List<MData> GetEventData(string dbname, string selectstring, int Skip)
        {
            List<MData> _res = new List<MData>();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                SQLiteConnection conn = new SQLiteConnection();
                conn.ConnectionString = "Data Source=" + dbname;
                conn.Open();
                string sqlstring = string.Format("Select {0} from emv  Order By dt DESC LIMIT 5000 OFFSET {1}", selectstring, Skip * 5000);
                using (SQLiteCommand SQR_command = new SQLiteCommand(sqlstring, conn))
                {
                    SQR_command.CommandText = "PRAGMA journal_mode = WAL";
                    SQR_command.ExecuteNonQuery();
                    SQR_command.CommandText = "PRAGMA synchronous = NORMAL";
                    SQR_command.ExecuteNonQuery();
                    SQR_command.CommandText = sqlstring;
                    using (SQLiteDataReader DataSet = SQR_command.ExecuteReader())
                    {
                        while (DataSet.Read())
                        {
                            MData md = new MData(DataSet.FieldCount);
                            md.dt = new DateTime(DataSet.GetInt64(0));
                            md[0] = DataSet.GetInt64(0);
                            for (int i = 1; i < DataSet.FieldCount; i++)
                            {
                                // Read as in GetRawData: integer values are converted, NULL
                                // columns leave their slot untouched.
                                if (!DataSet.IsDBNull(i)) md[i] = DataSet.GetDouble(i);
                            }
                            _res.Add(md);
                        }

                    }
                }
                conn.Close();
            }
            catch (Exception)
            {
            }

            return _res;
        }

        /// <summary>
        /// Reads rows with begin.Ticks &lt; dt &lt; end.Ticks from the table the caller names, at
        /// most 10000 of them. There is no ORDER BY, so row order is whatever SQLite returns. If
        /// begin &gt;= end the list is empty, and errors are swallowed as in GetEventData.
        /// </summary>
        public static List<MData> GetData(string dbname, string tablename, string selectstring, DateTime begin, DateTime end)
        {
            List<MData> _res = new List<MData>();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                SQLiteConnection conn = new SQLiteConnection();
                conn.ConnectionString = "Data Source=" + dbname;
                conn.Open();
                string sqlstring = string.Format("Select {0} from {1} Where (dt>{2}) & (dt <{3})  LIMIT 10000", selectstring, tablename, begin.Ticks, end.Ticks);
                using (SQLiteCommand SQR_command = new SQLiteCommand(sqlstring, conn))
                {
                    SQR_command.CommandText = "PRAGMA journal_mode = WAL";
                    SQR_command.ExecuteNonQuery();
                    SQR_command.CommandText = "PRAGMA synchronous = NORMAL";
                    SQR_command.ExecuteNonQuery();
                    SQR_command.CommandText = sqlstring;
                    using (SQLiteDataReader DataSet = SQR_command.ExecuteReader())
                    {
                        while (DataSet.Read())
                        {
                            MData md = new MData(DataSet.FieldCount);
                            md.dt = new DateTime(DataSet.GetInt64(0));
                            md[0] = DataSet.GetInt64(0);
                            for (int i = 1; i < DataSet.FieldCount; i++)
                            {
                                if (!DataSet.IsDBNull(i)) md[i] = DataSet.GetDouble(i);
                            }
                            _res.Add(md);
                        }
                    }
                }
                conn.Close();
            }
            catch (Exception)
            {
            }

            return _res;
        }
    }
}
