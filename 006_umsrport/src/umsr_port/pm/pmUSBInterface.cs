/*
 * Carries the same device operations over a serial port at 115200 baud, 8 data bits, no parity and
 * one stop bit. Each command is framed as a 4-byte length in the machine's byte order followed by
 * ASCII text, written straight to the port's BaseStream. InitSerial creates the port,
 * PrepareSerial opens it before each request, and every catch calls CloseInterfaces so the next
 * call builds a new port. Each public exchange holds the inherited lockob, taken with a 1500 ms
 * TryEnter; InitSerial takes it again through PrepareSerial on the same thread, which Monitor
 * allows. Text replies end with byte 4, while file reads and value reads wait for a fixed byte
 * count.
 */
using System;
using System.IO.Ports;
using System.Text;

namespace umsr_port.pm
{
    public class pmUSBInterface : pmInterface
    {
        public string ComportName
        {
            get
            {
                return _comportname;
            }
            set
            {
                _comportname = value;
            }
        }

        public override string ToString()
        {
            return Titel + "    " + _comportname;
        }

        public override string ConText
        {
            get
            {
                return _comportname;
            }
        }

        /// <summary>
        /// Default port name until ComportName is set. A new name takes effect only when InitSerial
        /// next creates the port.
        /// </summary>
        private string _comportname = "COM10";
        /// <summary>
        /// Null until InitSerial runs, and null again after CloseInterfaces or a failed InitSerial.
        /// PrepareSerial rebuilds it from null.
        /// </summary>
        private SafeSerial _serialPort = null;
        private ASCIIEncoding enc = new ASCIIEncoding();
        /// <summary>
        /// Read and write timeout in milliseconds, copied into the port by InitSerial and
        /// SetReadWriteTimeOut. Each single Read can block this long before it throws.
        /// </summary>
        public int ReadWriteTimeOut = 3000;

        /// <summary>
        /// Disposes the port without closing it first or clearing the field, unlike
        /// CloseInterfaces.
        /// </summary>
        public void Dispose()
        {
            if (_serialPort != null)
            {
                _serialPort.Dispose();
            }
        }

        /// <summary>
        /// Closes and disposes the port, clears the field so that PrepareSerial will create a new
        /// one, and clears IsConnected. Every catch in this class calls it.
        /// </summary>
        public void CloseInterfaces()
        {
            if (_serialPort != null)
            {
                if (_serialPort.IsOpen)
                {
                    _serialPort.Close();
                }
                _serialPort.Dispose();
                _serialPort = null;
            }
            IsConnected = false;
        }

        /// <summary>
        /// Builds a new port from _comportname and the settings below, still closed, and sets
        /// UseSerial; PrepareSerial opens it later. A busy lock returns without any change, and an
        /// exception leaves the port disposed and null.
        /// </summary>
        public void InitSerial()
        {
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  InitSerial ");
                return;
            }
            try
            {
                if (_serialPort != null)
                {
                    if (_serialPort.IsOpen)
                    {
                        _serialPort.Close();
                    }
                    _serialPort.Dispose();
                    _serialPort = null;
                }
                UseSerial = true;
                _serialPort = new SafeSerial();
                _serialPort.PortName = _comportname;
                _serialPort.BaudRate = 115200;
                _serialPort.Parity = Parity.None;
                _serialPort.DataBits = 8;
                _serialPort.StopBits = StopBits.One;
                _serialPort.Handshake = Handshake.None;
                _serialPort.ReadTimeout = ReadWriteTimeOut;
                _serialPort.WriteTimeout = ReadWriteTimeOut;
                _serialPort.Encoding = new UTF8Encoding();
                System.Threading.Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogError(ex.Message);
                if (_serialPort != null)
                {
                    if (_serialPort.IsOpen)
                    {
                        _serialPort.Close();
                    }
                    _serialPort.Dispose();
                    _serialPort = null;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(lockob);
            }
        }

        /// <summary>
        /// Gets the port ready for one request: creates it if needed, opens it if closed, and
        /// discards unread input so the reply read next starts with bytes for this request. If
        /// InitSerial left the field null, the IsOpen access throws and the caller's catch handles
        /// it.
        /// </summary>
        private void PrepareSerial()
        {
            if (_serialPort == null)
            {
                InitSerial();
            }
            if (!_serialPort.IsOpen)
            {
                _serialPort.Open();
            }
            IsConnected = true;
            _serialPort.DiscardInBuffer();
        }

        /// <summary>
        /// "\n" is appended before the length is taken, so the prefix counts it. For "abc" the text
        /// becomes "abc\n", the prefix is 4 (04 00 00 00 on a little-endian machine) and 8 bytes
        /// are written. ASCIIEncoding gives one byte per character of plain ASCII text, so the
        /// length matches the bytes sent. The port's UTF-8 Encoding is not used, because the write
        /// goes to BaseStream.
        /// </summary>
        private void WriteCommand2SerialPort(string com)
        {
            com += "\n";
            PrepareSerial();
            byte[] CLength = System.BitConverter.GetBytes((UInt32)com.Length);
            byte[] rb = enc.GetBytes(com);
            byte[] S = GetSocket.AppendTwoByteArrays(CLength, rb, rb.Length);
            _serialPort.BaseStream.Write(S, 0, S.Length);
        }

        public override string ExecCommand(string com)
        {

            System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
            timeMeasure.Start();

            // Returns "" without touching the port or the lock when the interface is disabled or
            // not in serial mode.
            if (!IsEnable || !UseSerial)
            {
                return "";
            }
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                timeMeasure.Stop();
                Logging.getInstance().LogError("Try Enter= False;  Com: " + com);
                return "";
            }
            try
            {
                WriteCommand2SerialPort(com);
                // A command that begins with "@11" gets no reply read: the port is closed, and the
                // method waits 3000 ms while still holding the lock, then returns "".
                if (com.IndexOf("@11") == 0)
                {
                    CloseInterfaces();
                    System.Threading.Thread.Sleep(3000);
                    return "";
                }
                Byte[] data = new Byte[20000];
                int numBytesQuantity = 20000;
                int numBytes = 0;
                // Each read appends at numBytes until the last byte received is 4, and that byte
                // is cut off from the returned text; received 6F 6B 04 gives "ok". Each Read may
                // block up to ReadWriteTimeOut and then throws, which closes the port through the
                // catch.
                do
                {
                    int bytes = _serialPort.BaseStream.Read(data, numBytes, numBytesQuantity);
                    numBytes += bytes;
                    numBytesQuantity -= bytes;
                } while (data[numBytes - 1] != 4);
                return enc.GetString(data, 0, numBytes - 1);
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogCommand("Error " + com);
                Logging.getInstance().LogError(ex.Message);
                CloseInterfaces();
            }
            finally
            {
                System.Threading.Monitor.Exit(lockob);
            }
            return "";
        }

        /// <summary>
        /// Returns exactly filesize bytes read from the serial port, or null.
        /// </summary>
        public override byte[] ReadFile(string filename, int filesize)
        {
            if (!UseSerial)
            {
                return null;
            }
            // With filesize 0 the size comes from command 37 through ExecCommand, which takes and
            // releases the lock on its own. Here a reply that does not parse also returns null.
            if (filesize == 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("@");
                sb.Append(37.ToString());
                sb.Append("_");
                sb.Append(filename);
                string result = ExecCommand(sb.ToString());
                uint res = UInt32.MaxValue;
                if (!UInt32.TryParse(result, out res) || res == UInt32.MaxValue)
                {
                    return null;
                }
                filesize = (int)res;
            }
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: " + filename);
                return null;
            }
            try
            {
                System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
                timeMeasure.Start();
                // The filename itself is sent as the command, without the "@37_" prefix.
                WriteCommand2SerialPort(filename);
                Byte[] data = new Byte[filesize];
                int numBytesQuantity = filesize;
                int numBytes = 0;
                // Reads fill data from numBytes until filesize bytes have arrived. The overall
                // limit is ten times ReadTimeout, 30000 ms with the default 3000, checked after
                // each read; a single Read can also throw on its own timeout.
                do
                {
                    int bytes = _serialPort.BaseStream.Read(data, numBytes, numBytesQuantity);
                    numBytes += bytes;
                    numBytesQuantity -= bytes;
                    if (timeMeasure.ElapsedMilliseconds > _serialPort.ReadTimeout * 10)
                    {
                        throw new Exception("read timeout ReadFile");
                    }
                } while (numBytesQuantity > 0);
                timeMeasure.Stop();
                Logging.getInstance().LogCommand(string.Format("\tCommand:   {0,-50} \t Ergebnis:   {1}   (in {2} ms)", filename.Replace("\n", ""), " ... ", timeMeasure.ElapsedMilliseconds));
                return data;
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogCommand("Error " + filename);
                Logging.getInstance().LogError(ex.Message);
                CloseInterfaces();
                return null;
            }
            finally
            {
                System.Threading.Monitor.Exit(lockob);
            }
        }

        /// <summary>
        /// Two-step upload over serial: send command 204, wait for "ok", send rb, then wait for
        /// byte 4. Returns the text that contained "ok", or "" when disabled, the lock is busy or
        /// any step fails. There is no leading "-" or trailing space here, since the length prefix
        /// marks the command's end.
        /// </summary>
        public override string WriteByteArrayToRemoteFile(byte[] rb, string RemoteFile, byte param)
        {
            string com = string.Format("@{0}_{1}_{2}_{3}_{4}", 204, umsr_data.getInstance().AccessCode, RemoteFile, param, rb.Length);
            string logcom = string.Format("@{0}_{1}_{2}_{3}_{4}", 204, "****", RemoteFile, param, rb.Length);
            if (!IsEnable || !UseSerial)
            {
                return "";
            }
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: " + logcom);
                return "";
            }
            try
            {
                System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
                timeMeasure.Start();
                WriteCommand2SerialPort(com);
                // ReadExisting returns whatever has arrived without blocking, so the loop polls
                // every millisecond until "ok" appears anywhere in the gathered text. The
                // ReadTimeout limit here counts from before the command was written.
                string ans = _serialPort.ReadExisting();
                while (ans.IndexOf("ok") < 0)
                {
                    System.Threading.Thread.Sleep(1);
                    ans += _serialPort.ReadExisting();
                    if (timeMeasure.ElapsedMilliseconds > _serialPort.ReadTimeout)
                        throw new Exception("read timeout" + logcom);
                }
                if (ans.IndexOf("ok") >= 0)
                {
                    // The data goes through the port's Write rather than BaseStream, as raw bytes
                    // with no length prefix.
                    _serialPort.Write(rb, 0, rb.Length);
                    Logging.getInstance().LogMsg("Write Data Length: " + rb.Length);
                }
                // The stopwatch restarts so that the wait for byte 4 gets its own ReadTimeout
                // window. The text read in that phase is not returned.
                timeMeasure.Stop();
                timeMeasure.Reset();
                timeMeasure.Start();
                string endans = "";
                while (endans.IndexOf((char)4) < 0)
                {
                    System.Threading.Thread.Sleep(1);
                    endans += _serialPort.ReadExisting();
                    if (timeMeasure.ElapsedMilliseconds > _serialPort.ReadTimeout)
                        throw new Exception("read timeout" + logcom);
                }
                return ans;
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogCommand(logcom);
                Logging.getInstance().LogError(ex.Message);
                CloseInterfaces();
            }
            finally
            {
                System.Threading.Monitor.Exit(lockob);
            }
            return "";
        }

        /// <summary>
        /// Writes a configuration block with command 206 using the same handshake over serial. A
        /// missing "ok" throws, closes the port and returns "".
        /// </summary>
        public override string WriteConfig(string param, string addr, string len, byte[] rb)
        {
            string com = string.Format("@{0}_{1}_{2}_{3}_{4}", 206, umsr_data.getInstance().AccessCode, param, addr, len);
            string logcom = string.Format("@{0}_{1}_{2}_{3}_{4}", 206, "****", param, addr, len);
            if (!IsEnable || !UseSerial)
            {
                return "";
            }
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: " + logcom);
                return "";
            }
            try
            {
                System.Diagnostics.Stopwatch timeMeasure = new System.Diagnostics.Stopwatch();
                timeMeasure.Start();
                WriteCommand2SerialPort(com);
                Byte[] data = new Byte[10];
                int numBytesQuantity = 10;
                int numBytes = 0;
                // The handshake read stops once at least two bytes are in, and only those first
                // two are compared with 111 and 107, the ASCII codes of 'o' and 'k'.
                do
                {
                    int bytes = _serialPort.BaseStream.Read(data, numBytes, numBytesQuantity);
                    numBytes += bytes;
                    numBytesQuantity -= bytes;
                } while (numBytes < 2);
                if (data[0] == 111 && data[1] == 107)
                {
                    _serialPort.BaseStream.Write(rb, 0, rb.Length);
                    Logging.getInstance().LogMsg("Write Data Length: " + rb.Length);
                }
                else
                {
                    throw new Exception("missing ok by WriteConfig(string param, string addr, string len, byte[] rb)");
                }
                timeMeasure.Stop();
                timeMeasure.Reset();
                timeMeasure.Start();
                numBytesQuantity = 10;
                numBytes = 0;
                // The end reply is read one byte at a time from the start of data, overwriting the
                // handshake, until byte 4 arrives. It must fit in the ten-byte buffer, because a
                // longer reply throws and ends in the catch.
                do
                {
                    int bytes = _serialPort.BaseStream.Read(data, numBytes, 1);
                    numBytes += bytes;
                    numBytesQuantity -= bytes;
                } while (data[numBytes - 1] != 4);

                // The whole ten-byte buffer is decoded, so the result includes the byte 4 and
                // whatever handshake bytes or zeros follow it.
                return new ASCIIEncoding().GetString(data);
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogCommand("Error " + logcom);
                Logging.getInstance().LogError(ex.Message);
                CloseInterfaces();
            }
            finally
            {
                System.Threading.Monitor.Exit(lockob);
            }
            return "";
        }

        /// <summary>
        /// Stores the timeout for the next InitSerial and also applies it to a port that already
        /// exists.
        /// </summary>
        public override void SetReadWriteTimeOut(int timeout)
        {
            ReadWriteTimeOut = timeout;
            if (_serialPort != null)
            {
                _serialPort.ReadTimeout = ReadWriteTimeOut;
                _serialPort.WriteTimeout = ReadWriteTimeOut;
            }
        }

        /// <summary>
        /// resultcount is ignored, because the serial read works out its reply length from the
        /// request itself.
        /// </summary>
        public override byte[] SystemReadValues(byte[] valuelist, int resultcount)
        {
            return SystemReadValues(valuelist);
        }
        /// <summary>
        /// Sends command 26 with the raw entry bytes and reads a reply of computed length. Returns
        /// null when not in serial mode, when the lock is busy or when the exchange fails.
        /// </summary>
        public override byte[] SystemReadValues(byte[] rb)
        {
            if (!UseSerial)
            {
                return null;
            }
            if (!System.Threading.Monitor.TryEnter(lockob, 1500))
            {
                Logging.getInstance().LogError("Try Enter= False;  Com: " + "SystemReadValues");
                return null;
            }
            // Expected reply length: 4 bytes (a float) per 2-byte entry after the 2-byte header,
            // plus one byte. Each entry whose second byte is 200 or more answers one byte, so it is
            // 3 bytes shorter. For example, an 8-byte rb holds 3 entries and gives 13 bytes, or 10
            // if one of those entries is flagged.
            int ReadCount = 0;
            int v = (rb.Length - 2) * 2;

            try
            {
                v++;
                // rb must have an even length. With an odd length, rb[i + 1] runs past the end on
                // the last entry and throws, and the call returns null after closing the port.
                for (int i = 2; i < rb.Length; i += 2)
                {
                    if (rb[i + 1] >= 200)
                    {
                        v -= 3;
                    }
                }
                var s = System.Diagnostics.Stopwatch.StartNew();
                // The request is "@26_" followed by the raw bytes of rb, with no "\n". The length
                // prefix is built here instead of in WriteCommand2SerialPort and counts both
                // parts: for an 8-byte rb it is 4 + 8 = 12.
                string com = string.Format("@{0}_", 26.ToString());
                byte[] rbB = System.Text.Encoding.ASCII.GetBytes(com);
                rbB = GetSocket.AppendTwoByteArrays(rbB, rb, rb.Length);
                PrepareSerial();
                rbB = GetSocket.AppendTwoByteArrays(BitConverter.GetBytes((uint)rbB.Length), rbB, rbB.Length);
                _serialPort.BaseStream.Write(rbB, 0, rbB.Length);
                Byte[] ans = new Byte[v];
                int numBytes = 0;
                // Reads until exactly v bytes are in, each read asking only for the remaining
                // count, so nothing past the reply is taken. A device that sends fewer bytes makes
                // a Read time out after ReadWriteTimeOut, and the call returns null.
                do
                {
                    ReadCount = _serialPort.BaseStream.Read(ans, numBytes, v - numBytes);
                    numBytes += ReadCount;
                } while (numBytes < v);
                s.Stop();
                // res is microseconds per stopwatch tick. With a Frequency of 10,000,000 it is
                // 0.1, so 2500 ticks are logged as 250.0 µs.
                double res = (1e6) / System.Diagnostics.Stopwatch.Frequency;
                Logging.getInstance().LogCommand(string.Format("\t SystemReadValues:   {0,-50} \t   ok  (in {1:F1} µs)  {2} Bytes", com, s.ElapsedTicks*res, ans.Length));
                return ans;
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogError(ex.Message);
                CloseInterfaces();
            }
            finally
            {
                System.Threading.Monitor.Exit(lockob);
            }
            return null;
        }
    }
}
