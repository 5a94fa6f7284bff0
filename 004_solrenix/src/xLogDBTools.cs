/*
 * Stores logger data in a SQLite file and reads it back. On first use, CreateDB builds the schema:
 * metainfo and calcinfo tables filled from LoggerConfig, and six measurement tables (mv, dmv, wmv,
 * mmv, ymv, emv) with the same column layout. Every other public method calls CreateDB before it
 * opens its own connection, so the file and its tables exist first. Each method then opens a fresh
 * connection, sets WAL journaling and NORMAL sync on the insert/delete/query paths, runs its SQL
 * and closes the connection. Most methods switch the calling thread to en-US culture and never
 * restore it, so numbers formatted into SQL text use a dot decimal separator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using solrenix_lib;

namespace solrenix
{
    /// <summary>
    /// Declares no fields. All paths, templates and row lists come from the LoggerConfig singleton
    /// on each call.
    /// </summary>
    public class xLogDBTools
    {
        

        /// <summary>
        /// Inserts a batch in one transaction. An empty list returns at once, without CreateDB and
        /// without opening a connection. Per-row failures are logged and skipped, so one bad row
        /// out of 10 still commits the other 9. Outer failures are logged and not rethrown. The
        /// connection is closed in finally on every path.
        /// </summary>
        public static void SaveInDB(string table, List<Messwert> mwlist)
        {
            if (mwlist.Count == 0)
            {
                return;
            }

            // Set on the thread itself and left in place after the call, so later formatting on
            // this thread also uses en-US.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            CreateDB();
            SQLiteConnection sqliteConnection = new SQLiteConnection();
            SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection);
            try
            {
                sqliteConnection.ConnectionString = "Data Source=" + LoggerConfig.getInstance().DBFullFileName;
                sqliteConnection.Open();

                // WAL mode is stored in the database file once set. The synchronous level applies
                // only to this connection, so both are issued after every open.
                sqliteCommand.CommandText = "PRAGMA journal_mode = WAL";
                sqliteCommand.ExecuteNonQuery();

                sqliteCommand.CommandText = "PRAGMA synchronous = NORMAL";
                sqliteCommand.ExecuteNonQuery();

                // SQLite treats "end" as COMMIT. One transaction means one commit for the whole
                // list instead of one per row. If an exception escapes before "end", the close in
                // finally leaves the open transaction uncommitted.
                sqliteCommand.CommandText = "begin";
                sqliteCommand.ExecuteNonQuery();


                foreach (Messwert mw in mwlist)
                {
                    try
                    {
                        // The statement is two configuration templates joined together. The first
                        // receives the table name and the second receives mw.columnc. Both are
                        // formatted as text, not bound as parameters.
                        var InsertScript = string.Format(LoggerConfig.getInstance().InsertScript1, table);
                        InsertScript += string.Format(LoggerConfig.getInstance().InsertScript2 , mw.columnc);
                        sqliteCommand.CommandText = InsertScript;
                        sqliteCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // The loop carries on with the next row inside the same transaction,
                        // including after a duplicate-key failure on the dt primary key.
                        MsgLog.Log(ex.Message);
                        MsgLog.Log(sqliteCommand.CommandText);
                    }
                }
                sqliteCommand.CommandText = "end";
                sqliteCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // CommandText holds whichever statement was set last, which is the one that failed
                // if the failure came from ExecuteNonQuery.
                MsgLog.Log(sqliteCommand.CommandText);
                MsgLog.Log(ex.Message);
            }
            finally
            {
                sqliteConnection.Close();
            }
        }

        /// <summary>
        /// Removes rows whose dt column is below dt.Ticks. For example, a cutoff with Ticks 100
        /// deletes keys up to 99 and keeps 100. Exceptions are logged and swallowed.
        /// </summary>
        public static void DeleteDataInDB(string table, DateTime dt)
        {
            MsgLog.Log("Delete Data");
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            CreateDB();
            try
            {
                SQLiteConnection sqliteConnection = new SQLiteConnection();
                SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection);

                // A connection created two lines earlier is always Closed, so this block always
                // runs.
                if (sqliteConnection.State != ConnectionState.Open)
                {
                    sqliteConnection.ConnectionString = "Data Source=" + LoggerConfig.getInstance().DBFullFileName;
                    sqliteConnection.Open();

                    sqliteCommand.CommandText = "PRAGMA journal_mode = WAL";
                    sqliteCommand.ExecuteNonQuery();

                    sqliteCommand.CommandText = "PRAGMA synchronous = NORMAL";
                    sqliteCommand.ExecuteNonQuery();
                }

                // Doubling ']' keeps a table name that contains ']' as a single bracketed
                // identifier. Ticks is a long, so the comparison value does not depend on culture.
                var sqlString = string.Format("DELETE FROM [{0}] WHERE [dt] < {1}", table == null ? null : table.Replace("]", "]]"), dt.Ticks);
                sqliteCommand.CommandText = sqlString;
                MsgLog.Log(sqliteCommand.CommandText);
                sqliteCommand.ExecuteNonQuery();

                sqliteConnection.Close();
                

                
            }
            catch (Exception ex)
            {
                MsgLog.Log(ex.Message);
            }
        }


        /// <summary>
        /// Inserts a single row with no explicit transaction and logs the SQL. Unlike the list
        /// overload, exceptions reach the caller because the catch rethrows.
        /// </summary>
        public static void SaveInDB(string table, Messwert mw)
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            CreateDB();
            try
            {
                SQLiteConnection sqliteConnection = new SQLiteConnection();
                SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection);

                if (sqliteConnection.State != ConnectionState.Open)
                {
                    sqliteConnection.ConnectionString = "Data Source=" + LoggerConfig.getInstance().DBFullFileName;
                    sqliteConnection.Open();

                    sqliteCommand.CommandText = "PRAGMA journal_mode = WAL";
                    sqliteCommand.ExecuteNonQuery();

                    sqliteCommand.CommandText = "PRAGMA synchronous = NORMAL";
                    sqliteCommand.ExecuteNonQuery();
                }

                var InsertScript = string.Format(LoggerConfig.getInstance().InsertScript1, table);
                InsertScript += string.Format(LoggerConfig.getInstance().InsertScript2, mw.columnc);
                sqliteCommand.CommandText = InsertScript;
                MsgLog.Log(sqliteCommand.CommandText);
                sqliteCommand.ExecuteNonQuery();

                sqliteConnection.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Serializes obj with XmlSerializer for its runtime type and returns the root element of
        /// the resulting document. Any exception, including a null obj, yields null.
        /// </summary>
        private XmlElement Serialize(Object obj)
        {
            XmlElement xmlElement = null;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                xmlSerializer.Serialize(memoryStream, obj);
                // The serializer leaves the stream at its end. Without rewinding, Load would read
                // nothing.
                memoryStream.Position = 0;
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(memoryStream);
                xmlElement = xmlDocument.DocumentElement;
            }
            catch (Exception)
            { 
            }
            return xmlElement;
        }

        /// <summary>
        /// Runs caller-supplied SQL text and loads every result row into a DataTable. It returns
        /// that table as BinaryFormatter bytes, which the receiver must deserialize with
        /// BinaryFormatter. A statement with no result set gives an empty table. Exceptions
        /// propagate.
        /// </summary>
        public static byte[] SqlCommand(string com)
        {

            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            // As in the other methods: opening a missing file would create it empty, and CreateDB
            // would then never add the tables.
            CreateDB();
            byte[] output = null;

            try
            {
                SQLiteConnection sqliteConnection = new SQLiteConnection();
                SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection);

                if (sqliteConnection.State != ConnectionState.Open)
                {
                    sqliteConnection.ConnectionString = "Data Source=" + LoggerConfig.getInstance().DBFullFileName;
                    sqliteConnection.Open();

                    sqliteCommand.CommandText = "PRAGMA journal_mode = WAL";
                    sqliteCommand.ExecuteNonQuery();

                    sqliteCommand.CommandText = "PRAGMA synchronous = NORMAL";
                    sqliteCommand.ExecuteNonQuery();
                }

                sqliteCommand.CommandText = com;
                MsgLog.Log(sqliteCommand.CommandText);

                var sqlDataReader = sqliteCommand.ExecuteReader();


                var dt = new DataTable();
                // Load reads the reader to its end and takes column types from the result.
                dt.Load(sqlDataReader);
                // The binary remoting format can't serialize a string column's MaxLength (varchar(n), literals).
                foreach (DataColumn column in dt.Columns)
                    if (column.DataType == typeof(string)) column.MaxLength = -1;
                using (MemoryStream objStream = new MemoryStream())
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // Makes the DataTable write its rows in binary form inside the formatter
                    // stream instead of as embedded XML.
                    dt.RemotingFormat = SerializationFormat.Binary;
                    objBinaryFormatter.Serialize(objStream, dt);
                    output = objStream.ToArray();
                }


                sqliteConnection.Close();
            }
            catch (Exception)
            {
                throw;
            }

            return output;
        }

        /// <summary>
        /// Doubles single quotes so the text fits inside a '...' literal, e.g. it's becomes it''s.
        /// Null gives null, which AppendFormat renders as empty, so the column receives '' rather
        /// than NULL.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Does nothing if the database file exists; only the file is checked, not its tables.
        /// Otherwise it creates the data directory and opens (thereby creating) the file. It then
        /// runs one script containing both metadata tables, their rows and the six measurement
        /// tables. Failures are logged, not thrown.
        /// </summary>
        public static void CreateDB()
        {

            try
            {
                if (File.Exists(LoggerConfig.getInstance().DBFullFileName))
                {
                    return;
                }

                MsgLog.Log("Neue DB erstellen, Name: " + LoggerConfig.getInstance().DBFullFileName);
                MsgLog.Log("Zielverzeichnis: " + LoggerConfig.getInstance().DataDir);
                if (!Directory.Exists(LoggerConfig.getInstance().DataDir))
                {
                    MsgLog.Log("Zielverzeichnis noch nicht vorhanden. Es wird jetzt angelegt. ");
                    Directory.CreateDirectory(LoggerConfig.getInstance().DataDir);
                }


                MsgLog.Log("SQL Script erstellen");
                SQLiteConnection sqliteConnection = new SQLiteConnection();
                sqliteConnection.ConnectionString = "Data Source=" + LoggerConfig.getInstance().DBFullFileName;
                // Opening a nonexistent path creates an empty file here. This is why a failed
                // script must delete the file again.
                sqliteConnection.Open();

                SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection);

                StringBuilder sb = new StringBuilder();


                //==Metainfo table ======
                sb.AppendLine("CREATE TABLE [metainfo] (");
                sb.AppendLine("[nr] integer PRIMARY KEY NOT NULL,");
                sb.AppendLine("[Ch] int,");
                sb.AppendLine("[Parameter]  varchar(50),");
                sb.AppendLine("[Typ] int,");
                sb.AppendLine("[Modul] int,");
                sb.AppendLine("[Titel]  varchar(100),");
                sb.AppendLine("[Kategorie]  varchar(100),");
                sb.AppendLine("[Hinweis]  varchar(200),");
                sb.AppendLine("[Einheit]  varchar(50),");
                sb.AppendLine("[Format]  varchar(50),");
                sb.AppendLine("[Default] int,");
                sb.AppendLine("[Visible]  int");
                sb.AppendLine(");");


                // This method does not set the culture, so numeric fields are formatted with the
                // caller's culture, which the other methods set to en-US. A row that fails to
                // format is logged and left out.
                foreach (LogTableRow row in LoggerConfig.getInstance().RowList)
                {
                    try
                    {
                        sb.Append("INSERT INTO [metainfo] ([nr], [Ch], [Parameter], [Typ],[Modul],[Titel],[Kategorie],[Hinweis],[Einheit],[Format],[Default],[Visible]) ");
                        // Booleans are stored as 1 or 0 in int columns.
                        sb.AppendFormat("VALUES ( {0},{1},'{2}',{3},{4},'{5}','{6}','{7}','{8}','{9}',{10},{11});", row.Nr, row.Ch, SqlText(row.Parammeter), row.Typ, row.Modul, SqlText(row.Titel), SqlText(row.Kategorie), SqlText(row.Hinweis), SqlText(row.Einheit), SqlText(row.Format), row.IsDefaultView ? 1 : 0, row.IsVisible ? 1 : 0).AppendLine();
                    }
                    catch (Exception ex)
                    {
                        MsgLog.Log(ex.ToString());
                    }

                }

                //== calcinfo table ======
                sb.AppendLine("CREATE TABLE [calcinfo] (");
                sb.AppendLine("[nr] integer PRIMARY KEY NOT NULL,");
                sb.AppendLine("[Formel]  varchar(200),");
                sb.AppendLine("[Titel]  varchar(200),");
                sb.AppendLine("[Kategorie]  varchar(100),");
                sb.AppendLine("[Hinweis]  varchar(200),");
                sb.AppendLine("[Einheit]  varchar(50),");
                sb.AppendLine("[Format]  varchar(50),");
                sb.AppendLine("[Default] int,");
                sb.AppendLine("[Visible]  int");
                sb.AppendLine(");");

                foreach (CalcRow row in LoggerConfig.getInstance().CalcList)
                {
                    try
                    {
                        sb.Append("INSERT INTO [calcinfo] ([nr], [Formel], [Titel],[Kategorie],[Hinweis],[Einheit],[Format],[Default],[Visible]) ");
                        sb.AppendFormat("VALUES ( {0},'{1}','{2}','{3}','{4}','{5}','{6}',{7},{8});", row.Nr, SqlText(row.Formel), SqlText(row.Titel), SqlText(row.Kategorie), SqlText(row.Hinweis), SqlText(row.Einheit), SqlText(row.Format), row.IsDefaultView ? 1 : 0, row.IsVisible ? 1 : 0).AppendLine();
                    }
                    catch (Exception ex)
                    {
                        MsgLog.Log(ex.ToString());
                    }

                }


                //============ table = mv ===============
                insertMVTableScript(sb, "mv");



                //============ table = dmv ===============
                insertMVTableScript(sb, "dmv");


                //============ table = wmv ===============
                insertMVTableScript(sb, "wmv");


                //============ table = mmv ===============
                insertMVTableScript(sb, "mmv");

                //============ table = ymv ===============
                insertMVTableScript(sb, "ymv");


                //============ table = emv ===============
                insertMVTableScript(sb, "emv");


                // The whole script goes in one command. System.Data.SQLite runs each
                // semicolon-separated statement in turn.
                sqliteCommand.CommandText = sb.ToString();

                MsgLog.Log(sqliteCommand.CommandText);
                MsgLog.Log("SQL Script ausführen");
                try
                {
                    sqliteCommand.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    // Deleting the half-built file makes File.Exists false again, so the next
                    // CreateDB call retries creation instead of keeping a file without tables. The
                    // rethrow reaches the outer catch, which logs it.
                    sqliteCommand.Dispose();
                    sqliteConnection.Close();
                    File.Delete(LoggerConfig.getInstance().DBFullFileName);
                    throw;
                }


                sqliteConnection.Close();

                MsgLog.Log("Neue DB erfolgreich erstellt!");
            }
            catch (Exception ex)
            {
                MsgLog.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Appends one CREATE TABLE statement with a dt key and DOUBLE columns c1 through c30.
        /// </summary>
        private static void insertMVTableScript(StringBuilder sb, string name)
        {
            sb.AppendFormat("CREATE TABLE [{0}] (", name).AppendLine();
            // DeleteDataInDB compares this column against DateTime.Ticks. As the primary key, it
            // allows only one row per dt value.
            sb.AppendLine("[dt] integer PRIMARY KEY NOT NULL,");
            int anzMW = LoggerConfig.getInstance().RowList.Count;
            int count = 0;
            foreach (LogTableRow row in LoggerConfig.getInstance().RowList.OrderBy(b => b.Nr))
            {
                // count is declared outside the foreach. The first row runs count from 0 to 30,
                // skipping 0 and writing c1..c30 with commas between them. Every later row finds
                // count already at 31 and writes nothing. So any non-empty RowList gives exactly
                // 30 value columns, and an empty one gives none.
                for (; count <= 30; count++)
                {
                    if (count != 0)
                    {
                        sb.AppendFormat("[c{0}] DOUBLE", count);
                        if (count < 30)
                            sb.Append(",");
                    }
                }
            }
            sb.AppendLine(");");
        }

        /// <summary>
        /// Replaces all metainfo rows with the current RowList in one script: the DELETE first,
        /// then one INSERT per row. This method does not set the culture, and its exceptions
        /// propagate to the caller.
        /// </summary>
        public static void UpdateMetaData()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("DELETE FROM [metainfo];");
            foreach (LogTableRow row in LoggerConfig.getInstance().RowList)
            {
                try
                {
                    sb.Append("INSERT INTO [metainfo] ([nr], [Ch], [Parameter], [Typ],[Modul],[Titel],[Kategorie],[Hinweis],[Einheit],[Format],[Default],[Visible]) ");
                    sb.AppendFormat("VALUES ( {0},{1},'{2}',{3},{4},'{5}','{6}','{7}','{8}','{9}',{10},{11});", row.Nr, row.Ch, SqlText(row.Parammeter), row.Typ, row.Modul, SqlText(row.Titel), SqlText(row.Kategorie), SqlText(row.Hinweis), SqlText(row.Einheit), SqlText(row.Format), row.IsDefaultView ? 1 : 0, row.IsVisible ? 1 : 0).AppendLine();
                }
                catch (Exception ex)
                {
                    MsgLog.Log(ex.ToString());
                }

            }
            // Called after the script is built but before connecting. On a fresh file, CreateDB
            // fills metainfo, and this script then clears and refills it.
            CreateDB();
            var sqliteConnection = new SQLiteConnection();
            sqliteConnection.ConnectionString = "Data Source=" + LoggerConfig.getInstance().DBFullFileName;
            sqliteConnection.Open();

            DbCommand sqliteCommand = new SQLiteCommand(sqliteConnection);
            sqliteCommand.CommandText = sb.ToString();

            MsgLog.Log(sqliteCommand.CommandText);
            MsgLog.Log("SQL Script ausführen");
            sqliteCommand.ExecuteNonQuery();
            



            sqliteConnection.Close();

        }
    }
}
