/*
 * Keeps one shared, lazily created log whose entries carry a timestamp and a kind tag (MSG, ERR,
 * CMD, RES) and collect in LogData. Add hands each entry to the first SynchronizationContext any
 * caller was seen on, so callers on other threads never touch the collection directly. The same
 * lock guards creation, each append and the snapshot that SaveToTextFile writes out.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;

namespace umsr_port
{
    /// <summary>
    /// Application log store shared by every window (LogUserControl shows LogData).
    /// Calls come from worker threads too: entries reach LogData on the UI thread when there is one.
    /// </summary>
    public class Logging : INotifyPropertyChanged
    {
        private static Logging instance;
        private static readonly object sync = new object();
        /// <summary>
        /// Captured on the first Add made from a thread that has a context; until then every entry
        /// is added on the calling thread.
        /// </summary>
        private SynchronizationContext uiContext;
        private bool logStateUpdates;

        public ObservableCollection<string> LogData { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Set by the "Log state updates" toggle: device state answers are logged too.
        /// </summary>
        public bool LogStateUpdates
        {
            get { return logStateUpdates; }
            set { logStateUpdates = value; OnPropertyChanged(nameof(LogStateUpdates)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static Logging getInstance()
        {
            // The lock makes sure only one instance is created even when the first calls come from
            // several threads at once.
            lock (sync)
            {
                if (instance == null)
                    instance = new Logging();
                return instance;
            }
        }

        public static void Log(string msg)
        {
            getInstance().LogMsg(msg);
        }

        public static void LogErr(string msg)
        {
            getInstance().LogError(msg);
        }

        public void LogMsg(string msg)
        {
            Add("MSG", msg);
        }

        public void LogError(string msg)
        {
            Add("ERR", msg);
        }

        public void LogCommand(string msg)
        {
            Add("CMD", msg);
        }

        public void LogCommand2(string result, UMSRCOMMANDS code, string request, int ms)
        {
            // For result "OK", request "x" and 12 ms, the entry text is the code's name, its
            // number in parentheses, then "x -> OK [12 ms]".
            Add("CMD", string.Format("{0} ({1}) {2} -> {3} [{4} ms]", code, (int)code, request, result, ms));
        }

        public void LogResult(string msg)
        {
            Add("RES", msg);
        }

        /// <summary>
        /// Writes all entries to a time-stamped text file in the working folder; returns its path.
        /// </summary>
        public string SaveToTextFile()
        {
            string path = Path.Combine(Directory.GetCurrentDirectory(), string.Format("log_{0:yyyyMMdd_HHmmss}.txt", DateTime.Now));
            string[] lines;
            // The copy is taken under the lock so that an entry being added cannot change LogData
            // halfway through it, and the file is written after the lock is released.
            lock (sync)
            {
                lines = new string[LogData.Count];
                LogData.CopyTo(lines, 0);
            }
            File.WriteAllLines(path, lines, Encoding.UTF8);
            return path;
        }

        private void Add(string kind, string msg)
        {
            string entry = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, kind, msg);
            SynchronizationContext current = SynchronizationContext.Current;
            if (uiContext == null && current != null)
                uiContext = current;
            // Posted entries show up later on the context's thread, so an entry from a worker
            // thread can appear after entries that were logged after it.
            if (uiContext != null && current != uiContext)
                uiContext.Post(_ => AddEntry(entry), null);
            else
                AddEntry(entry);
        }

        private void AddEntry(string entry)
        {
            // This is the same lock SaveToTextFile holds while it copies LogData.
            lock (sync)
            {
                LogData.Add(entry);
            }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
