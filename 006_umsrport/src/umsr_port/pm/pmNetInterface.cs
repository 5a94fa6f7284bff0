/*
 * Talks to a device over the network. Text commands, file reads and the two-step uploads go over
 * TCP to tcpport, while value reads go as UDP datagrams to port 85 at the same IPAdresse. Every
 * exchange first takes the inherited lockob with a 1500 ms TryEnter, so only one exchange per
 * instance runs at a time, and releases it in a finally block; when the lock is busy the call
 * returns an empty string or null. The TCP methods open a new connection for each call with up to
 * three connect attempts of growing wait, write one request and then read until the device closes,
 * stops answering or the expected byte count has arrived. The uploads build numbered "@" commands
 * carrying the access code, which is replaced by "****" in every log line.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace umsr_port.pm
{
    public class pmNetInterface : pmInterface
    {
        /// <summary>
        /// Address text for every exchange. The TCP connects hand it to ConnectAsync as a host
        /// string, while the UDP reads pass it to IPAddress.Parse and so need a literal address.
        /// </summary>
        public string IPAdresse { get; set; }

        public override string ToString()
        {
            return Titel + "    " + IPAdresse;
        }

        public override string ConText
        {
            get
            {
                return IPAdresse;
            }
        }

        public static uint IPToULong(string ipAddress)
        {
            if (IPAddress.TryParse(ipAddress, out IPAddress objip))
            {
                return ((uint)objip.GetAddressBytes()[3] << 24 | (uint)objip.GetAddressBytes()[2] << 16 | (uint)objip.GetAddressBytes()[1] << 8 | (uint)objip.GetAddressBytes()[0]);
            }
            return 0;
        }

        /// <summary>
        /// The number goes through IPAddress.TryParse as a decimal string, then its bytes are
        /// reversed into the address's byte order, so that it is the inverse of IPToULong. On
        /// failure the exception message is returned in place of an address. Input that does not
        /// parse yields an empty string.
        /// </summary>
        public static string LongToIP(long ipAddress)
        {
            string returnstr;
            if (IPAddress.TryParse(ipAddress.ToString(), out IPAddress objip))
            {
                try
                {
                    byte[] ipbytes = objip.GetAddressBytes();
                    Array.Reverse(ipbytes);
                    returnstr = new IPAddress(ipbytes).ToString();
                }
                catch (Exception ex)
                {
                    returnstr = ex.Message;
                }
            }
            else
                return string.Empty;
            return returnstr;
        }

        /// <summary>
        /// Same packing as IPToULong, recomputed from IPAdresse on every read. It is 0 when the
        /// address text does not parse.
        /// </summary>
        public uint Uint32IPAdrr
        {
            get
            {
                return IPToULong(IPAdresse);
            }
        }

        /// <summary>
        /// TCP port used by ExecCommand, ReadFile and both uploads. The UDP value reads use port 85
        /// regardless of this field.
        /// </summary>
        public int tcpport = 83;

        /// <summary>
        /// Sends one text command over a new TCP connection and returns everything received until
        /// the device closes the stream. A busy lock returns "" at once. After a failure the text
        /// received so far is still returned, and IsConnected is cleared.
        /// </summary>
        public override string ExecCommand(string com)
        {
            string rb = "";
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: " + com);
                return "";
            }
            System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient();
            Byte[] data = new Byte[1024 * 10];
            System.Net.Sockets.NetworkStream stream = null;
            try
            {
                System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
                timeMeasure.Start();
                // Three connect attempts wait 60, 180 and 600 ms. Each timed-out attempt closes
                // the client and replaces it with a new one before the next try. Only the third
                // failure throws, which ends in the catch with whatever rb holds, here "".
                if (!client.ConnectAsync(IPAdresse, tcpport).Wait(60))
                {
                    client.Close();
                    client.Dispose();
                    System.Threading.Thread.Sleep(5);
                    client = new System.Net.Sockets.TcpClient();
                    Logging.getInstance().LogMsg("ExecCommand ConnectAsync 1 Fehlversuche nach 50 ms!!");
                    if (!client.ConnectAsync(IPAdresse, tcpport).Wait(180))
                    {
                        client.Close();
                        client.Dispose();
                        System.Threading.Thread.Sleep(15);
                        client = new System.Net.Sockets.TcpClient();
                        Logging.getInstance().LogMsg("ExecCommand ConnectAsync 2 Fehlversuche nach 150 ms!!");
                        if (!client.ConnectAsync(IPAdresse, tcpport).Wait(600))
                        {
                            throw new Exception("ExecCommand ConnectAsync 3 Fehlversuche!!");
                        }
                    }
                }
                // IsConnected is set only once a connection has been made.
                IsConnected = true;
                stream = client.GetStream();
                stream.ReadTimeout = 200;
                stream.WriteTimeout = 200;
                // The frame is "-", the command, a NUL character and "_", encoded as UTF-8. A
                // command "@37_x" therefore goes out as "-@37_x\0_".
                Byte[] rbytes = System.Text.Encoding.UTF8.GetBytes("-" + com + "\0_");
                // Send the message to the connected TcpServer. 
                stream.Write(rbytes, 0, rbytes.Length);
                int bytes = 0;
                // Reading ends when Read returns 0, which happens when the device closes its side.
                // If the device stays silent longer than the 200 ms ReadTimeout, Read throws
                // instead, and the catch keeps the text already gathered in rb.
                do
                {
                    bytes = stream.Read(data, 0, 1024 * 10);
                    rb += Encoding.UTF8.GetString(data, 0, bytes);
                } while (bytes > 0);
                timeMeasure.Stop();
                if (rb == null || rb.Length == 0)
                {
                    Logging.LogErr("ExecCommand keine Ergebnisse");
                }
                // Only the first 100 characters go to the log, followed by " ........ ". Newlines
                // become tabs so that each command stays on one log line.
                string rbtrim = rb.Length > 100 ? rb.Substring(0, 100) + " ........ " : rb;

                Logging.getInstance().LogCommand(string.Format("\tCommand:   {0,-50} \t Ergebnis:   {1}   (in {2} ms)", com.Replace("\n", ""), rbtrim.Replace("\n", "\t"), timeMeasure.ElapsedMilliseconds));
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogError(string.Format("\tex Command: {0}  {1,-50} \t Error:   {2}  ", IPAdresse, com.Replace("\n", ""), ex.ToString()));
                IsConnected = false;
            }
            finally
            {
                // Cleanup runs on every path once the lock is held. The 5 ms pause comes before
                // the lock is released, so the next exchange on this instance starts at least 5 ms
                // after this connection closed.
                client.Close();
                client.Dispose();
                if (stream != null)
                {
                    stream.Close();
                }
                System.Threading.Thread.Sleep(5);
                System.Threading.Monitor.Exit(lockob);
            }
            return rb;
        }

        /// <summary>
        /// Reads a remote file as raw bytes over TCP. Returns null when the size query fails, the
        /// lock is busy or the exchange throws.
        /// </summary>
        public override byte[] ReadFile(string com, int filesize)
        {
            // With filesize 0 the size is asked for first, as "@37_" plus com, through
            // ExecCommand. ExecCommand takes and releases lockob itself, so the query finishes
            // before this method takes the lock below. A reply equal to UInt32.MaxValue is logged
            // and returns null.
            if (filesize == 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("@");
                sb.Append(37.ToString());
                sb.Append("_");
                sb.Append(com);
                string result = ExecCommand(sb.ToString());
                uint res = UInt32.MaxValue;
                UInt32.TryParse(result, out res);
                if (res == UInt32.MaxValue)
                {
                    Logging.getInstance().LogError("ReadFile-Error;  Com: " + com);
                    return null;
                }
                filesize = (int)res;
                // Leaves at least 10 ms between the size query's connection and the read
                // connection that follows.
                System.Threading.Thread.Sleep(10);
            }


            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: " + com);
                return null;
            }
            System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient();
            System.Net.Sockets.NetworkStream stream = null;
            try
            {
                System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
                // The stopwatch starts before connecting, so the 3000 ms limit in the read loop
                // also counts the connect attempts, which wait 40, 100 and 600 ms here.
                timeMeasure.Start();
                if (!client.ConnectAsync(IPAdresse, tcpport).Wait(40))
                {
                    client.Close();
                    client.Dispose();
                    client = new System.Net.Sockets.TcpClient();
                    Logging.getInstance().LogMsg("ReadFile ConnectAsync 1 Fehlversuche nach 40 ms!!");
                    if (!client.ConnectAsync(IPAdresse, tcpport).Wait(100))
                    {
                        client.Close();
                        client.Dispose();
                        client = new System.Net.Sockets.TcpClient();
                        Logging.getInstance().LogMsg("ReadFile ConnectAsync 2 Fehlversuche nach 100 ms!!");
                        if (!client.ConnectAsync(IPAdresse, tcpport).Wait(600))
                        {
                            client.Close();
                            client.Dispose();
                            throw new Exception("ReadFile ConnectAsync 3 Fehlversuche nach 600 ms!!");
                        }
                    }
                }
                // Get a client stream for reading and writing.
                stream = client.GetStream();
                stream.ReadTimeout = 500;
                stream.WriteTimeout = 500;
                // Unlike ExecCommand, this request ends in a single space rather than NUL and "_".
                byte[] data = System.Text.Encoding.UTF8.GetBytes("-" + com + " ");
                // Send the message to the connected TcpServer. 
                stream.Write(data, 0, data.Length);
                int ReadCount = 0;
                int Rest = filesize;
                byte[] rb = new byte[1024 * 10];
                byte[] recbytes = new byte[0];
                // Rest counts down by each read, and the loop ends once it reaches 0 or below. The
                // returned array holds every byte received, which can be more than filesize if the
                // last chunk runs over. A read that returns 0 leaves Rest unchanged, so the loop
                // then repeats until the 3000 ms check throws. For example, filesize 25000 needs
                // at least three reads of up to 10240 bytes.
                do
                {
                    int bytes = stream.Read(rb, 0, 1024 * 10);
                    recbytes = GetSocket.AppendTwoByteArrays(recbytes, rb, bytes);
                    ReadCount += bytes;
                    Rest -= bytes;
                    if (timeMeasure.ElapsedMilliseconds > 3000)
                    {
                        Logging.getInstance().LogError(string.Format("time out ReadCount{0} ", ReadCount));
                        throw new Exception("read timeout ReadFile");
                    }
                } while (Rest > 0);
                timeMeasure.Stop();
                Logging.getInstance().LogCommand(string.Format("\t Read File:   {0,-50} \t  {1} Bytes ok  (in {2} ms)", com.Replace("\n", ""), recbytes.Length, timeMeasure.ElapsedMilliseconds));
                return recbytes;
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogError(ex.ToString());
            }

            finally
            {
                // Close everything.
                client.Close();
                client.Dispose();
                if (stream != null)
                {
                    stream.Close();
                }
                System.Threading.Thread.Sleep(5);
                System.Threading.Monitor.Exit(lockob);
            }
            // Reached only after an exception has been caught and logged.
            return null;
        }

        /// <summary>
        /// Uploads rb as a remote file with command 204. The device must answer "ok" before the
        /// data is sent. The returned string is the device's last reply, "GetSocketError", or "" on
        /// a busy lock or a failed exchange.
        /// </summary>
        public override string WriteByteArrayToRemoteFile(byte[] rb, string RemoteFile, byte param)
        {
            // The request is "-@204_" followed by the access code, RemoteFile, param and
            // rb.Length, joined with "_" and ended by a space. logcom is the same text with "****"
            // in place of the code, so the code never reaches the log.
            string rt = string.Format("-@{0}_{1}_{2}_{3}_{4} ", 204, umsr_data.getInstance().AccessCode, RemoteFile, param, rb.Length);
            string logcom = string.Format("-@{0}_{1}_{2}_{3}_{4} ", 204, "****", RemoteFile, param, rb.Length);

            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: " + logcom);
                return "";
            }
            System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
            timeMeasure.Start();
            string answer = "";
            try
            {
                // IsConnected is set before the socket is even requested.
                IsConnected = true;
                // GetSocket.ConnectSocket gives null when it cannot connect. The early return
                // still passes through finally, so the lock is released, but nothing is logged.
                using (Socket s = GetSocket.ConnectSocket(IPAdresse, tcpport))
                {
                    if (s == null) return "GetSocketError";
                    Byte[] rbytes = System.Text.Encoding.UTF8.GetBytes(rt);
                    Byte[] data = new Byte[1024];
                    s.Send(rbytes, rbytes.Length, 0);
                    int rc = 0;
                    // The handshake reply is one Receive of at most 1024 bytes. It runs under
                    // whatever timeouts the socket has before the 60-second values below are set.
                    rc = s.Receive(data, data.Length, 0);
                    answer += Encoding.UTF8.GetString(data, 0, rc);
                    s.SendTimeout = 60000;
                    s.ReceiveTimeout = 60000;
                    // Only the first two characters are checked. A reply shorter than two
                    // characters throws here, and the catch turns the result into "".
                    if (answer[0] == 'o' && answer[1] == 'k')
                    {
                        int cnt = s.Send(rb, rb.Length, 0);
                        System.Threading.Thread.Sleep(3);
                        // After the data is sent, each non-empty Receive replaces answer. The
                        // method therefore returns the last chunk that arrived before the device
                        // closed (Receive returns 0) or a receive error occurred. Without "ok", rb
                        // is never sent and the handshake reply itself is returned.
                        do
                        {
                            try
                            {
                                rc = s.Receive(data, data.Length, 0);
                                if (rc > 0)
                                {
                                    answer = Encoding.UTF8.GetString(data, 0, rc);
                                }
                            }
                            catch (System.Exception )
                            {
                                rc = 0;
                            }
                        } while (rc > 0);
                    }
                    s.Shutdown(SocketShutdown.Both);
                    s.Close();
                }
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogError("sendfile fail");
                answer = "";
            }
            finally
            {
                System.Threading.Thread.Sleep(3);
                System.Threading.Monitor.Exit(lockob);
            }
            // Timing and logging happen after the lock is released. On the exception path the
            // masked command is logged with an empty result.
            timeMeasure.Stop();
            Logging.getInstance().LogCommand(string.Format("\tCommand WDa:   {0,-50} \t Ergebnis:   {1}   (in {2} ms)", logcom.Replace("\n", ""), answer.Replace("\n", "\t"), timeMeasure.ElapsedMilliseconds));

            return answer;
        }

        /// <summary>
        /// Writes a configuration block with command 206 using the same "ok" handshake as the file
        /// upload, but over TcpClient with 50, 150 and 500 ms connect attempts. Returns the
        /// handshake reply, not the final answer, or "" when the exchange fails.
        /// </summary>
        public override string WriteConfig(string param, string addr, string len, byte[] rb)
        {
            // Command 206 carries the access code, param, addr and len, joined by "_" and ended by
            // a space. len is sent as given and is not compared with rb.Length.
            string rt = string.Format("-@{0}_{1}_{2}_{3}_{4} ",206, umsr_data.getInstance().AccessCode, param,addr,len);
            string logcom = string.Format("-@{0}_{1}_{2}_{3}_{4} ", 206, "****", param, addr, len);

            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: " + logcom);
                return "";
            }
            System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
            timeMeasure.Start();
            string rs = "";
            System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient();
            System.Net.Sockets.NetworkStream stream = null;
            try
            {
                // Connect waits here are 50, 150 and 500 ms. After the third failure the client is
                // closed by the finally block.
                if (!client.ConnectAsync(IPAdresse, tcpport).Wait(50))
                {
                    client.Close();
                    client.Dispose();
                    client = new System.Net.Sockets.TcpClient();
                    Logging.getInstance().LogMsg("WriteConfig ConnectAsync 1 Fehlversuche nach 50 ms!!");
                    if (!client.ConnectAsync(IPAdresse, tcpport).Wait(150))
                    {
                        client.Close();
                        client.Dispose();
                        client = new System.Net.Sockets.TcpClient();
                        Logging.getInstance().LogMsg("WriteConfig ConnectAsync 2 Fehlversuche nach 150 ms!!");
                        if (!client.ConnectAsync(IPAdresse, tcpport).Wait(500))
                        {
                            throw new Exception("WriteConfig ConnectAsync 3 Fehlversuche!!");
                        }
                    }
                }

                IsConnected = true;
                // Get a client stream for reading and writing.
                Byte[] data = new Byte[1024 * 10];
                stream = client.GetStream();
                stream.ReadTimeout = 200;
                stream.WriteTimeout = 200;
                Byte[] rbytes = System.Text.Encoding.UTF8.GetBytes(rt);
                // Send the message to the connected TcpServer. 
                stream.Write(rbytes, 0, rbytes.Length);
                int bytes = 0;
                // The handshake is a single Read, so if the device answers in pieces only the
                // first piece is checked for "ok". A reply shorter than two characters throws, and
                // the method returns "".
                bytes = stream.Read(data, 0, 1024 * 10);
                rs += Encoding.UTF8.GetString(data, 0, bytes);
                if (rs[0] == 'o' && rs[1] == 'k')
                {
                    stream.Write(rb, 0, rb.Length);
                    // Replies that come after the data are read into data and discarded until Read
                    // returns 0 or throws. A read timeout here is only logged, so rs still holds
                    // the handshake reply and the call counts as successful.
                    do
                    {
                        try
                        {
                            bytes = stream.Read(data, 0, data.Length);
                        }
                        catch (Exception ex)
                        {
                            Logging.getInstance().LogError(ex.ToString());
                            bytes = 0;
                        }

                    } while (bytes > 0);
                }
                // Success is logged only from inside try. The catch logs a fixed message without
                // the command.
                timeMeasure.Stop();
                Logging.getInstance().LogCommand(string.Format("\tCommand WD:   {0,-50} \t Ergebnis:   {1}   (in {2} ms)", logcom.Replace("\n", ""), rs.Replace("\n", "\t"), timeMeasure.ElapsedMilliseconds));
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogError("WriteConfig fail");
                IsConnected = false;
                rs = "";
            }
            finally
            {
                client.Close();
                client.Dispose();
                if (stream != null)
                {
                    stream.Close();
                }
                System.Threading.Thread.Sleep(15);
                System.Threading.Monitor.Exit(lockob);
            }
            return rs;
        }

        /// <summary>
        /// Turns bytes into uppercase hex, two characters per byte, for the log lines. For a nibble
        /// b, (b - 10) &gt;&gt; 31 is -1 when b &lt; 10 and 0 otherwise. The character is therefore
        /// 55 + b - 7 = 48 + b ('0' to '9') or 55 + b ('A' to 'F'). For example, 0x3C gives 55 + 3
        /// - 7 = 51 = '3' and 55 + 12 = 67 = 'C'.
        /// </summary>
        private string ByteToHexBitFiddle(byte[] bytes)
        {
            char[] c = new char[bytes.Length * 2];

            for (int bx = 0, cx = 0; bx < bytes.Length; ++bx, ++cx)
            {
                int b = (bytes[bx] >> 4);
                c[cx] = (char)(55 + b + (((b - 10) >> 31) & -7));

                b = bytes[bx] & 0xF;
                c[++cx] = (char)(55 + b + (((b - 10) >> 31) & -7));
            }
            return new string(c);
        }

        /// <summary>
        /// Sends "v" followed by rb as one UDP datagram to port 85 and returns the first reply
        /// together with any datagrams queued right after it. A 250 ms receive timeout, a send
        /// error or an address that IPAddress.Parse rejects all end in the catch. The catch writes
        /// to the console rather than the log, and the call returns null.
        /// </summary>
        public override byte[] SystemReadValues(byte[] rb)
        {
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: SystemReadValuesByTCP");
                return null;
            }
            System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
            timeMeasure.Start();
            System.Net.Sockets.UdpClient udpClient = new UdpClient();
            udpClient = new UdpClient();
            udpClient.Client.ReceiveTimeout = 250;
            udpClient.Client.SendTimeout = 250;
            try
            {
                string com = "v";
                System.Net.IPEndPoint IpEndPoint = new IPEndPoint(IPAddress.Parse(IPAdresse), 85);

                byte[] rbB = System.Text.Encoding.ASCII.GetBytes(com);
                byte[] rs = GetSocket.AppendTwoByteArrays(rbB, rb, rb.Length);
                udpClient.Send(rs, rs.Length, IpEndPoint);
                byte[] ans = udpClient.Receive(ref IpEndPoint);

                // After the first datagram, more are appended only while Available reports queued
                // data, with 1 ms before the first check and 2 ms between checks. The loop ends at
                // the first check that finds zero, and a datagram arriving after that stays unread
                // when the client closes.
                System.Threading.Thread.Sleep(1);
                while (udpClient.Available != 0)
                {
                    rbB = udpClient.Receive(ref IpEndPoint);
                    ans = GetSocket.AppendTwoByteArrays(ans, rbB, rbB.Length);
                    System.Threading.Thread.Sleep(2);
                }
                timeMeasure.Stop();
                Logging.getInstance().LogCommand(string.Format("\t SystemReadValuesUDP:  V {0,-50} \t   ok  (in {1} ms)  {2}", ByteToHexBitFiddle(rb), timeMeasure.ElapsedMilliseconds, ans.Length));
                return ans;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            finally
            {
                udpClient.Close();
                System.Threading.Monitor.Exit(lockob);
            }
            return null;
        }

        /// <summary>
        /// Like the overload above, but waits for a known reply length: datagrams are appended
        /// until the total equals resultcount exactly.
        /// </summary>
        public override byte[] SystemReadValues(byte[] valuelist, int resultcount)
        {
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: SystemReadValuesByudp2");
                return null;
            }
            System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
            timeMeasure.Start();
            System.Net.Sockets.UdpClient udpClient = new UdpClient();
            udpClient = new UdpClient();
            udpClient.Client.ReceiveTimeout = 2350;
            udpClient.Client.SendTimeout = 350;
            try
            {
                string com = "v";
                System.Net.IPEndPoint IpEndPoint = new IPEndPoint(IPAddress.Parse(IPAdresse), 85);
                byte[] rbB = System.Text.Encoding.ASCII.GetBytes(com);
                byte[] rs = GetSocket.AppendTwoByteArrays(rbB, valuelist, valuelist.Length);
                udpClient.Send(rs, rs.Length, IpEndPoint);
                byte[] ans = udpClient.Receive(ref IpEndPoint);
                // The loop needs an exact match, so a total that goes past resultcount keeps it
                // receiving until a Receive throws or the elapsed check fires. That check uses the
                // 2350 ms ReceiveTimeout as an overall limit measured from before the send, while
                // each single Receive can itself block up to 2350 ms.
                while (ans.Length != resultcount)
                {
                    System.Threading.Thread.Sleep(1);
                    rbB = udpClient.Receive(ref IpEndPoint);
                    ans = GetSocket.AppendTwoByteArrays(ans, rbB, rbB.Length);
                    if (timeMeasure.ElapsedMilliseconds > udpClient.Client.ReceiveTimeout)
                    {
                        throw new Exception("ReceiveTimeout");
                    }
                }
                timeMeasure.Stop();
                Logging.getInstance().LogCommand(string.Format("\t SystemReadValuesUDP:   {0,-50} \t   ok  (in {1} ms)  {2}", ByteToHexBitFiddle(valuelist), timeMeasure.ElapsedMilliseconds, ans.Length));
                return ans;

            }
            catch (Exception ex)
            {
                Logging.LogErr("SystemReadValues1: " + ex.ToString());
            }
            finally
            {
                udpClient.Close();
                System.Threading.Thread.Sleep(2);
                System.Threading.Monitor.Exit(lockob);
            }
            return null;
        }
    }
}
