using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using umsr_port.pm;

namespace umsr_port.system
{
    /// <summary>
    /// The devices found on the network, kept sorted by BoardName. With umsr_data.ScanNetArea,
    /// UpdateList asks ScanIPCount addresses from ScanStartIP on; without it, the addresses the
    /// program already knows: the saved connections (connectionlist.xml) and the last chosen
    /// device (setting LastIP). Each address is asked for its short info as
    /// pmInterface.CheckConnection does, with a short time-out; a device that answers is asked
    /// for its state and listed (or updated in place when it is listed already).
    /// </summary>
    public class ExistingDviceList : ObservableCollection<pmSystemStatus>
    {
        /// <summary>
        /// Progress lines of the search; the connection dialog shows its own list here.
        /// </summary>
        public ObservableCollection<string> loglist = new ObservableCollection<string>();

        /// <summary>
        /// Command port of the devices, as pmNetInterface.tcpport.
        /// </summary>
        public int tcpport = 83;

        private const int ConnectTimeout = 1000;
        private const int ReadTimeout = 1000;
        private int backgroundBusy;

        /// <summary>
        /// Searches the addresses and fills the list; it returns when every address has answered
        /// or timed out (the addresses are asked at the same time).
        /// </summary>
        public void UpdateList()
        {
            umsr_data data = umsr_data.getInstance();
            List<string> addresses = data.ScanNetArea ? ScanAddresses(data.ScanStartIP, data.ScanIPCount) : KnownAddresses();
            Log(string.Format("Suche {0} Adressen", addresses.Count));

            int port = tcpport;
            Task<string[]>[] probes = addresses.Select(ip => Task.Run(() => Probe(ip, port))).ToArray();
            Task.WaitAll(probes);

            for (int i = 0; i < probes.Length; i++)
            {
                string[] answers = probes[i].Result;
                string ip = addresses[i];
                pmSystemStatus entry = this.FirstOrDefault(e => e.IPAddrText == ip);
                bool isNew = entry == null;
                if (isNew)
                    entry = new pmSystemStatus(ip, port);
                if (answers == null || !entry.ApplyShortInfo(answers[0]))
                {
                    Log(ip + ": keine Antwort");
                    entry.IsConnected = false;
                    continue;
                }
                entry.ApplyStateAnswer(answers[1]);
                Log(ip + ": " + entry.BoardName + "  " + entry.BoardID);
                if (isNew)
                    InsertSorted(entry);
            }
        }

        /// <summary>
        /// Reads the state of the listed devices on a worker thread; the answers are applied on
        /// the caller's thread (the window's), so the window is not blocked. A call while the
        /// previous refresh still runs is skipped.
        /// </summary>
        public void UpdateListBackGround()
        {
            if (Interlocked.CompareExchange(ref backgroundBusy, 1, 0) != 0)
                return;
            pmSystemStatus[] entries = this.ToArray();
            // The interfaces are made here, on the window's thread: a new interface merges the
            // library's resources into the application.
            foreach (pmSystemStatus entry in entries)
            {
                pmCommand command = entry.command;
            }
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() =>
            {
                try
                {
                    foreach (pmSystemStatus entry in entries)
                    {
                        string answer = entry.ReadStateAnswer();
                        if (context != null)
                            context.Post(_ => entry.ApplyStateAnswer(answer), null);
                        else
                            entry.ApplyStateAnswer(answer);
                    }
                }
                finally
                {
                    backgroundBusy = 0;
                }
            });
        }

        private void InsertSorted(pmSystemStatus entry)
        {
            int index = 0;
            while (index < Count && string.Compare(this[index].BoardName, entry.BoardName, StringComparison.CurrentCulture) <= 0)
                index++;
            Insert(index, entry);
        }

        private void Log(string line)
        {
            if (loglist != null)
                loglist.Add(DateTime.Now.ToString() + "  " + line);
        }

        private static List<string> ScanAddresses(IPAddress start, int count)
        {
            List<string> result = new List<string>();
            if (start == null || start.AddressFamily != AddressFamily.InterNetwork)
                return result;
            byte[] b = start.GetAddressBytes();
            uint first = (uint)b[0] << 24 | (uint)b[1] << 16 | (uint)b[2] << 8 | b[3];
            for (uint i = 0; i < count && first + i >= first; i++)
            {
                uint a = first + i;
                result.Add(new IPAddress(new byte[] { (byte)(a >> 24), (byte)(a >> 16), (byte)(a >> 8), (byte)a }).ToString());
            }
            return result;
        }

        private static List<string> KnownAddresses()
        {
            List<string> result = new List<string>();
            foreach (ConElement con in ConElementList.getInstance())
                result.Add(con.IPAddr);
            result.Add(Properties.Settings.Default.LastIP);
            return result.Where(ip => !string.IsNullOrWhiteSpace(ip)).Select(ip => ip.Trim()).Distinct().ToList();
        }

        /// <summary>
        /// Short info and state answer of the device at ip, or null when it gives no short info.
        /// </summary>
        private static async Task<string[]> Probe(string ip, int port)
        {
            string info = await Ask(ip, port, "@1_").ConfigureAwait(false);
            if (string.IsNullOrEmpty(info))
                return null;
            return new string[] { info, await Ask(ip, port, "@38").ConfigureAwait(false) };
        }

        /// <summary>
        /// One request in the framing of pmNetInterface.ExecCommand, with a short time-out:
        /// the answer runs until the device closes the connection; "" when nothing answers.
        /// No thread waits meanwhile, so many addresses can be asked at once.
        /// </summary>
        private static async Task<string> Ask(string ip, int port, string com)
        {
            StringBuilder answer = new StringBuilder();
            using (TcpClient client = new TcpClient())
            using (CancellationTokenSource timeout = new CancellationTokenSource(ConnectTimeout))
            {
                try
                {
                    await client.ConnectAsync(ip, port, timeout.Token).ConfigureAwait(false);
                    timeout.CancelAfter(ReadTimeout);
                    NetworkStream stream = client.GetStream();
                    byte[] request = Encoding.UTF8.GetBytes("-" + com + "\0_");
                    await stream.WriteAsync(request, 0, request.Length, timeout.Token).ConfigureAwait(false);
                    byte[] data = new byte[1024 * 10];
                    int bytes;
                    while ((bytes = await stream.ReadAsync(data, 0, data.Length, timeout.Token).ConfigureAwait(false)) > 0)
                        answer.Append(Encoding.UTF8.GetString(data, 0, bytes));
                }
                catch (Exception)
                {
                    // Refused, unreachable or timed out: the address holds no device (or the part
                    // read so far is all there is).
                }
            }
            return answer.ToString();
        }
    }
}
