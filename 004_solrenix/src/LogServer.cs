using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace solrenix
{
    /// <summary>
    /// Serves remote clients on LoggerConfig.Serverport (TCP, all interfaces). One request per
    /// connection: the client sends one line of UTF-8 text (ended by '\n' or by shutting down its
    /// sending side), the server writes the answer and closes the connection.
    ///   LAST                      the last reply read from the device (MainWindow.LastLogEntry), UTF-8
    ///   SQL &lt;statement&gt;           the result of the statement on this year's database file, a
    ///                             DataTable in BinaryFormatter bytes (xLogDBTools.SqlCommand)
    ///   SET &lt;key&gt;\t&lt;value&gt;\t&lt;desc&gt;  adds a user setting (LoggerConfig.AddUserConfig), answer "OK"
    /// Anything else, or a failure, is answered with "ERR " and a text.
    /// </summary>
    public class LogServer : INotifyPropertyChanged
    {
        private static LogServer m_Instance;

        public MainWindow parent;

        private TcpListener listener;
        private bool _isserverrun = false;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        public bool IsServerRun
        {
            get { return _isserverrun; }
            private set
            {
                _isserverrun = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsServerRun"));
            }
        }

        public static LogServer getInstance()
        {
            if (m_Instance == null)
                m_Instance = new LogServer();
            return m_Instance;
        }

        /// <summary>
        /// Starts or stops listening. The state is written back to LoggerConfig.ServerRun, from
        /// which the window load restores it.
        /// </summary>
        public void Run(bool start)
        {
            if (start && listener == null)
            {
                int port = LoggerConfig.getInstance().Serverport;
                try
                {
                    listener = new TcpListener(IPAddress.Any, port);
                    listener.Start();
                }
                catch (Exception ex)
                {
                    listener = null;
                    MsgLog.Log("Server Start fehlgeschlagen, Port " + port + ": " + ex.Message);
                }
                if (listener != null)
                {
                    Thread th = new Thread(Listen);
                    th.IsBackground = true;
                    th.Start(listener);
                    MsgLog.Log("Server gestartet, Port " + port);
                    IsServerRun = true;
                }
            }
            else if (!start && listener != null)
            {
                listener.Stop();
                listener = null;
                MsgLog.Log("Server gestoppt");
                IsServerRun = false;
            }
            LoggerConfig.getInstance().ServerRun = IsServerRun;
        }

        private void Listen(object o)
        {
            TcpListener l = (TcpListener)o;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stop() ends the wait with an exception.
                    return;
                }
                try
                {
                    Serve(client);
                }
                catch (Exception ex)
                {
                    MsgLog.Log("Server: " + ex.Message);
                }
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                client.ReceiveTimeout = 5000;
                client.SendTimeout = 5000;
                NetworkStream stream = client.GetStream();
                string request = ReadRequest(stream);
                byte[] answer = Answer(request);
                stream.Write(answer, 0, answer.Length);
            }
        }

        private static string ReadRequest(NetworkStream stream)
        {
            MemoryStream ms = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                ms.WriteByte((byte)b);
            return Encoding.UTF8.GetString(ms.ToArray()).TrimEnd('\r');
        }

        private string LastLogEntry()
        {
            return parent == null || parent.LastLogEntry == null ? "" : parent.LastLogEntry;
        }

        private byte[] Answer(string request)
        {
            try
            {
                MsgLog.Log("Server Anfrage: " + request);
                if (request == "LAST")
                    return Encoding.UTF8.GetBytes(LastLogEntry());
                if (request.StartsWith("SQL "))
                    return xLogDBTools.SqlCommand(request.Substring(4));
                if (request.StartsWith("SET "))
                {
                    string[] arr = request.Substring(4).Split('\t');
                    LoggerConfig.getInstance().AddUserConfig(new ConfigEntry()
                    {
                        Key = arr[0],
                        Value = arr.Length > 1 ? arr[1] : "",
                        Desc = arr.Length > 2 ? arr[2] : ""
                    });
                    return Encoding.UTF8.GetBytes("OK");
                }
                return Encoding.UTF8.GetBytes("ERR unbekannte Anfrage");
            }
            catch (Exception ex)
            {
                return Encoding.UTF8.GetBytes("ERR " + ex.Message);
            }
        }
    }
}
