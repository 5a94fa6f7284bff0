using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace solrenix
{
    /// <summary>
    /// The protocol list shown in the main window (protokollLB) and cleared by its button. Log may
    /// be called from any thread: the line is added on the thread that created the instance (the
    /// UI thread, Window_Loaded), through that thread's SynchronizationContext.
    /// </summary>
    public class MsgLog
    {
        private static MsgLog m_Instance;
        private static readonly object instlock = new object();

        private readonly SynchronizationContext context;
        private readonly Thread owner;

        public ObservableCollection<string> LogList { get; } = new ObservableCollection<string>();

        MsgLog()
        {
            context = SynchronizationContext.Current;
            owner = Thread.CurrentThread;
        }

        public static MsgLog getInstance()
        {
            lock (instlock)
            {
                if (m_Instance == null)
                    m_Instance = new MsgLog();
                return m_Instance;
            }
        }

        /// <summary>
        /// Adds the message with a time stamp.
        /// </summary>
        public static void Log(string msg)
        {
            MsgLog ml = getInstance();
            string line = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "  " + msg;
            if (ml.context != null && Thread.CurrentThread != ml.owner)
                ml.context.Post(_ => { lock (ml.LogList) ml.LogList.Add(line); }, null);
            else
                lock (ml.LogList) ml.LogList.Add(line);
        }
    }
}
