using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using drarotor;
using Xunit;

namespace umsr.Tests
{
    /// <summary>
    /// 002 (Datenanalyse) reading the SQLite files that 004 (DB-Logger) writes. GetRawData and
    /// LogDBSet (its constructor, SaveRowList, SaveCalcList) show errors in a MessageBox, and
    /// LogDBSet holds a WPF value converter, so they can't run without the WPF runtime; the
    /// export (LogDBSet.ExportCurrentData) has no LogDBSet to run on.
    /// </summary>
    public class DataAnalysisTests : IDisposable
    {
        private readonly string dir;
        private readonly string db;
        // The day the rows below lie on.
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        // dt, the two logged columns (metainfo rows 1 and 2), then the two calc rows as LogDBSet
        // selects them: "c1*2", and an empty Formel as -1.
        private const string SelectText = "dt,c1,c2,c1*2,-1";

        public DataAnalysisTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "umsr-002-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            db = Path.Combine(dir, "Zaehler_1_7_2024.sqlite");
            CreateLogFile();
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// The layout of 004's CreateDB: metainfo (row 0 is the time code), calcinfo, and the value
        /// tables with dt in DateTime ticks and c1..c30 DOUBLE. 10:00 has no value in c2 (NULL).
        /// </summary>
        private void CreateLogFile()
        {
            var cols = string.Join(",", Enumerable.Range(1, 30).Select(i => $"[c{i}] DOUBLE"));
            var sql = new List<string>
            {
                "CREATE TABLE [metainfo] ([nr] integer PRIMARY KEY NOT NULL,[Ch] int,[Parameter] varchar(50),[Typ] int,[Modul] int," +
                "[Titel] varchar(100),[Kategorie] varchar(100),[Hinweis] varchar(200),[Einheit] varchar(50),[Format] varchar(50),[Default] int,[Visible] int)",
                "INSERT INTO [metainfo] VALUES (0,0,'',0,0,'Zeitcode','','','','',0,1)",
                "INSERT INTO [metainfo] VALUES (1,3,'Wert',1,0,'Leistung','Netz','','kW','F2',1,1)",
                "INSERT INTO [metainfo] VALUES (2,4,'Wert',1,0,'Spannung','Netz','','V','F1',1,1)",
                "CREATE TABLE [calcinfo] ([nr] integer PRIMARY KEY NOT NULL,[Formel] varchar(200),[Titel] varchar(200),[Kategorie] varchar(100)," +
                "[Hinweis] varchar(200),[Einheit] varchar(50),[Format] varchar(50),[Default] int,[Visible] int)",
                "INSERT INTO [calcinfo] VALUES (1,'c1*2','Doppelt','Rechnung','','kW','F2',1,1)",
                "INSERT INTO [calcinfo] VALUES (2,'','Leer','Rechnung','','','',1,1)",
            };
            foreach (string t in new[] { "mv", "dmv", "wmv", "mmv", "ymv", "emv" })
                sql.Add($"CREATE TABLE [{t}] ([dt] integer PRIMARY KEY NOT NULL,{cols})");
            foreach (string t in new[] { "dmv", "emv" })
            {
                sql.Add($"INSERT INTO [{t}] ([dt],[c1],[c2]) VALUES ({Day.AddHours(9).Ticks},1.5,230.5)");
                sql.Add($"INSERT INTO [{t}] ([dt],[c1],[c2]) VALUES ({Day.AddHours(10).Ticks},2.5,NULL)");
                sql.Add($"INSERT INTO [{t}] ([dt],[c1],[c2]) VALUES ({Day.AddHours(11).Ticks},3.5,231)");
            }
            // A row of the next day lies outside the day's range.
            sql.Add($"INSERT INTO [dmv] ([dt],[c1],[c2]) VALUES ({Day.AddDays(1).AddHours(1).Ticks},9,9)");

            using (var conn = new SQLiteConnection("Data Source=" + db))
            {
                conn.Open();
                foreach (string s in sql)
                    using (var cmd = new SQLiteCommand(s, conn))
                        cmd.ExecuteNonQuery();
            }
        }

        [Fact]
        public void GetDataReturnsEveryRowOfTheRangeDespiteIntegerAndNullValues()
        {
            List<MData> rows = DataTools.GetData(db, "dmv", SelectText, Day, Day.AddHours(23).AddMinutes(59).AddSeconds(59));

            Assert.Equal(new[] { 9, 10, 11 }, rows.Select(r => r.dt.Hour).OrderBy(h => h));
            MData ten = rows.Single(r => r.dt.Hour == 10);
            Assert.Equal(5, ten.columncount);
            Assert.Equal(Day.AddHours(10).Ticks, (long)ten[0]);
            Assert.Equal(2.5, ten[1]);
            Assert.Equal(0, ten[2]);          // NULL leaves the slot untouched
            Assert.Equal(5.0, ten[3]);        // c1*2
            Assert.Equal(-1, ten[4]);         // the empty formula, an integer
        }

        [Fact]
        public void GetEventDataReturnsEveryEventNewestFirst()
        {
            List<MData> rows = DataTools.GetEventData(db, SelectText, 0);

            Assert.Equal(new[] { 11, 10, 9 }, rows.Select(r => r.dt.Hour));
            Assert.Equal(231, rows[0][2]);
            Assert.Equal(-1, rows[1][4]);
        }
    }
}
