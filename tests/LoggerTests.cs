/*
 * Tests the logger end to end without WPF. UseConfig installs a hand-built LoggerConfig as the
 * singleton, with a unique file name in a temporary folder, so that xLogDBTools and LogServer work
 * on that file. Messwert turns a device reply into a row whose column 0 holds DateTime.Now ticks.
 * SaveInDB creates the database file on first use and appends rows, which drarotor's
 * DataTools.GetData then reads back within a window around now. LogServer answers "SQL" requests
 * over TCP with a BinaryFormatter-serialized DataTable, or with "ERR " text. Each test ends by
 * clearing the connection pools and deleting the file and folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;
using solrenix;
using solrenix_lib;

namespace umsr.Tests
{
    /// <summary>
    /// 004, the database logger: a device reply becomes a reading, readings go into the yearly
    /// SQLite file that 002 reads, and the LogServer answers queries on that file.
    /// </summary>
    public class LoggerTests
    {
        /// <summary>
        /// LoggerConfig's constructors load the configuration through ReadFromFile, which names
        /// MessageBox, and its field tcc is a WPF value converter: neither runs without WPF. So the
        /// test builds the state that a loaded configuration has (rows, calc rows, folder, file
        /// name, port) on an instance made without its constructor and makes it the singleton.
        /// </summary>
        static LoggerConfig UseConfig(string dir, int port = 0)
        {
            // GetUninitializedObject skips every constructor and field initializer, so each field
            // the code under test uses has to be set here by hand.
            var lc = (LoggerConfig)RuntimeHelpers.GetUninitializedObject(typeof(LoggerConfig));
            lc.RowList = new ObservableCollection<LogTableRow>
            {
                new LogTableRow { Nr = 0, Titel = "Zeitcode" },
                new LogTableRow { Nr = 1, Ch = 3, Parammeter = "Wert", Titel = "Spannung", Kategorie = "Netz", Einheit = "V", Format = "F2" },
                new LogTableRow { Nr = 2, Ch = 4, Parammeter = "Wert", Titel = "Strom", Kategorie = "Netz", Einheit = "A", Format = "F3" },
            };
            // The calculated column multiplies the two logged values, voltage times current.
            lc.CalcList = new ObservableCollection<CalcRow> { new CalcRow { Nr = 1, Formel = "c1*c2", Titel = "Leistung", Einheit = "W" } };
            lc.DataDir = dir;
            // A fresh file name per call keeps tests from finding each other's database.
            lc.FileName = "h6_" + Guid.NewGuid().ToString("N");
            lc.Serverport = port;
            lc.UpdateScripts();
            // Writing the private static m_Instance makes any code that fetches the LoggerConfig
            // singleton get this instance.
            typeof(LoggerConfig).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, lc);
            return lc;
        }

        static void DeleteDB(LoggerConfig lc)
        {
            // Pooled connections can keep the file open and make File.Delete fail, so the pools
            // are cleared first; the WAL and shared-memory side files are removed along with the
            // database if they exist.
            SQLiteConnection.ClearAllPools();
            foreach (var ext in new[] { "", "-wal", "-shm" })
                if (File.Exists(lc.DBFullFileName + ext)) File.Delete(lc.DBFullFileName + ext);
        }

        [Fact]
        public void Messwert_FromReply_TicksAndInvariantValues()
        {
            // columncount is static and shared by every Messwert; 3 covers the time column plus
            // the two values, and each test sets it again.
            Messwert.columncount = 3;
            long before = DateTime.Now.Ticks;
            // The reply's first field is not what column 0 stores: the test expects column 0 to
            // hold ticks taken while the constructor runs, hence the range check between before
            // and now.
            var mw = new Messwert("812345678\t230.5\t-1.25\r\n");
            Assert.True(mw.isInit);
            Assert.IsType<long>(mw[0]);
            Assert.InRange((long)mw[0], before, DateTime.Now.Ticks);
            Assert.Equal(230.5, (double)mw[1]);
            Assert.Equal(-1.25, (double)mw[2]);
        }

        /// <summary>
        /// Three bad replies are tried: null, a reply one field short of columncount, and a reply
        /// with a non-numeric value.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("812345678\t230.5")]
        [InlineData("812345678\t230.5\tabc")]
        public void Messwert_BadReply_NotInit(string reply)
        {
            Messwert.columncount = 3;
            var mw = new Messwert(reply);
            Assert.False(mw.isInit);
            // The live grid still reads column 0 as ticks.
            Assert.IsType<long>(mw[0]);
            Assert.Equal(0.0, (double)mw[1]);
        }

        [Fact]
        public void SaveInDB_CreatesFileThat002Reads()
        {
            string dir = Path.Combine(Path.GetTempPath(), "h6_" + Guid.NewGuid().ToString("N"));
            var lc = UseConfig(dir);
            try
            {
                // The leading "1" again does not become the time; dt is the moment of
                // construction.
                var mw = new Messwert("1\t230.5\t1.5");
                Assert.True(mw.isInit);
                // The file does not exist yet, so this first save has to create it with every
                // table checked below.
                xLogDBTools.SaveInDB("mv", new List<Messwert> { mw });

                using (var conn = new SQLiteConnection("Data Source=" + lc.DBFullFileName))
                {
                    conn.Open();
                    var cmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table'", conn);
                    var tables = new List<string>();
                    using (var r = cmd.ExecuteReader()) while (r.Read()) tables.Add(r.GetString(0));
                    foreach (var t in new[] { "metainfo", "calcinfo", "mv", "dmv", "wmv", "mmv", "ymv", "emv" })
                        Assert.Contains(t, tables);

                    // The columns 002's LogDBSet reads.
                    cmd.CommandText = "SELECT nr, Ch, Parameter, Typ, Modul, Titel, Kategorie, Hinweis, Einheit, Format, [Default], Visible FROM metainfo WHERE nr=1";
                    using (var r = cmd.ExecuteReader())
                    {
                        Assert.True(r.Read());
                        Assert.Equal(3, r.GetInt32(1));
                        Assert.Equal("Spannung", r.GetString(5));
                        Assert.Equal("F2", r.GetString(9));
                        Assert.Equal(1, r.GetInt32(11));
                    }
                    cmd.CommandText = "SELECT nr, Formel, Titel, Kategorie, Hinweis, Einheit, Format, [Default], Visible FROM calcinfo";
                    using (var r = cmd.ExecuteReader())
                    {
                        Assert.True(r.Read());
                        Assert.Equal("c1*c2", r.GetString(1));
                    }
                }

                // dt is the current time, so a window of one minute on either side of now is
                // enough to find the row.
                var rows = drarotor.DataTools.GetData(lc.DBFullFileName, "mv", "dt,c1,c2", DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                var row = Assert.Single(rows);
                Assert.Equal((long)mw[0], row.dt.Ticks);
                Assert.Equal(230.5, row[1]);
                Assert.Equal(1.5, row[2]);
            }
            finally
            {
                DeleteDB(lc);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CreateDB_FailedScript_LeavesNoFile_SoTheNextCallCreatesIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "h6_" + Guid.NewGuid().ToString("N"));
            var lc = UseConfig(dir);
            try
            {
                // Two rows with one number break the metainfo key, so the creation script fails.
                lc.RowList.Add(new LogTableRow { Nr = 2, Titel = "Doppelt" });
                xLogDBTools.CreateDB();
                Assert.False(File.Exists(lc.DBFullFileName));

                // Index 3 is the duplicate just added, so removing it leaves a valid
                // configuration, and the next save has to create the file from scratch.
                lc.RowList.RemoveAt(3);
                xLogDBTools.SaveInDB("mv", new List<Messwert> { new Messwert("1\t230.5\t1.5") });
                var rows = drarotor.DataTools.GetData(lc.DBFullFileName, "mv", "dt,c1,c2", DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                Assert.Single(rows);
            }
            finally
            {
                DeleteDB(lc);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Sends one request line and reads until the server closes the connection, so the server
        /// must close after each answer or this call never returns.
        /// </summary>
        static byte[] Request(int port, string request)
        {
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, port);
                var s = client.GetStream();
                byte[] b = Encoding.UTF8.GetBytes(request + "\n");
                s.Write(b, 0, b.Length);
                var ms = new MemoryStream();
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Binds to port 0 and releases it to obtain a port number that was free just now, because
        /// LogServer needs a fixed port in its configuration.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static DataTable Table(byte[] answer)
        {
#pragma warning disable SYSLIB0011
            return (DataTable)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(new MemoryStream(answer));
#pragma warning restore SYSLIB0011
        }

        [Fact]
        public void LogServer_SqlRequest_AnswersRowsAsDataTable()
        {
            // The program sets these through its csproj (runtimeconfig); the test host has its own.
            AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
            AppContext.SetSwitch("Switch.System.Data.AllowUnsafeSerializationFormatBinary", true);
            string dir = Path.Combine(Path.GetTempPath(), "h6_" + Guid.NewGuid().ToString("N"));
            var lc = UseConfig(dir, FreePort());
            try
            {
                // Run(true) starts the server on the configured Serverport, and IsServerRun must
                // report it as running before any request is sent.
                LogServer.getInstance().Run(true);
                Assert.True(LogServer.getInstance().IsServerRun);

                // A query before the first reading finds the tables: the file is created with them.
                Assert.Empty(Table(Request(lc.Serverport, "SQL SELECT dt, c1, c2 FROM mv")).Rows);

                var mw = new Messwert("1\t230.5\t1.5");
                xLogDBTools.SaveInDB("mv", new List<Messwert> { mw });
                var dt = Table(Request(lc.Serverport, "SQL SELECT dt, c1, c2 FROM mv"));
                var r = Assert.Single(dt.Rows.Cast<DataRow>());
                // Convert is used because the column types in the deserialized table may differ
                // from long and double.
                Assert.Equal((long)mw[0], Convert.ToInt64(r[0]));
                Assert.Equal(230.5, Convert.ToDouble(r[1]));

                // Text columns (varchar(n) in the file) come in the table too.
                var titles = Table(Request(lc.Serverport, "SQL SELECT Titel FROM metainfo ORDER BY nr"));
                Assert.Equal(new[] { "Zeitcode", "Spannung", "Strom" }, titles.Rows.Cast<DataRow>().Select(t => (string)t[0]));

                // A failing statement is answered with its error, and the server goes on serving.
                string err = Encoding.UTF8.GetString(Request(lc.Serverport, "SQL SELECT nix FROM mv"));
                Assert.StartsWith("ERR ", err);
                // A valid request right after the failed one must still get an answer, which shows
                // the error did not stop the server.
                Assert.NotEmpty(Request(lc.Serverport, "SQL SELECT dt FROM mv"));
            }
            finally
            {
                // Stopping the server in finally ensures the listener is released even when an
                // assertion above fails; the check after the block then confirms it stopped.
                LogServer.getInstance().Run(false);
                DeleteDB(lc);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
            Assert.False(LogServer.getInstance().IsServerRun);
        }
    }
}
