/*
 * Opens TCP connections to a numeric IP address, trying again with longer connect timeouts, then
 * sends a request and collects the reply as decoded text or raw bytes. Each exchange method gets a
 * fresh socket from ConnectSocket, sends once, reads until the peer closes or enough bytes have
 * arrived, and closes the socket. Most methods repeat this for up to three rounds. Static counters
 * shared by all callers record connect calls, connect failures and read/write failures. wt sets
 * the pause after a close in most methods. The text methods return an empty string after their
 * last failed round, while the byte-array methods rethrow.
 */
using System.Threading;
using System;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Net.Sockets;

namespace umsr_port
{
    public class GetSocket
    {
        /// <summary>
        /// Increases by one for each failed connect attempt, summed over all calls, so one call
        /// that gives up adds four.
        /// </summary>
        public static int conected_error_count = 0;
        /// <summary>
        /// Counts failed send/receive phases that came after a successful connect, one per failed
        /// round.
        /// </summary>
        public static int rw_error_count = 0;
        /// <summary>
        /// Counts calls to ConnectSocket, so each retry round of an exchange method adds one.
        /// </summary>
        public static int totalcount = 0;
        /// <summary>
        /// Milliseconds slept after closing a socket in most exchange methods, which spaces out
        /// back-to-back connections to the same server.
        /// </summary>
        public static int wt = 3;
        /// <summary>
        /// Set to the exception of the final failed round when a text-returning method gives up.
        /// </summary>
        private static Exception threadException = null;

        /// <summary>
        /// Makes up to four connect attempts, each on a new socket, with per-attempt timeouts of
        /// 20, 80, 200 and 600 ms. It returns the first connected socket and throws after the
        /// fourth failure. Between attempts it sleeps 1 ms and logs the attempt number. The 1 s
        /// send and receive timeouts set on every socket make later blocking reads fail after 1 s
        /// of silence.
        /// </summary>
        public static Socket ConnectSocket(string server, int port)
        {
            totalcount++;
            Socket s = null;
            // IPAddress.Parse accepts only numeric address literals, so a host name throws
            // FormatException here, before any attempt is made.
            IPEndPoint hostEntry = new IPEndPoint(IPAddress.Parse(server), port);
            int count = 0;

            s = new Socket(hostEntry.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            s.ReceiveTimeout = 1000;
            s.SendTimeout = 1000;
            int max_wait_time = 20;
            while (!s.Connected)
            {
                count++;
                try
                {
                    // Any exception from the attempt is swallowed, and success is judged only by
                    // s.Connected just below.
                    s.Connect(hostEntry, TimeSpan.FromMilliseconds(max_wait_time));
                }
                catch (Exception)
                {
                }
                if (s.Connected)
                {
                    return s;
                }
                System.Threading.Thread.Sleep(1);

                conected_error_count++;
                Logging.getInstance().LogError(string.Format(" -----------   Connect fail {0} ", count));

                // The fourth failed attempt ends the method by throwing. Earlier failures choose a
                // longer timeout for the next try: after the second failure, for example, the
                // third attempt waits 200 ms.
                if (count > 3)
                    throw new Exception("keine Verbindung nach 4 Verbindungsversuchen");
                switch (count)
                {
                    case 1:
                        max_wait_time = 80;
                        break;
                    case 2:
                        max_wait_time = 200;
                        break;
                    case 3:
                        max_wait_time = 600;
                        break;
                    case 4:
                        max_wait_time = 600;
                        break;
                }

                // A new socket is needed because the timed-out path of the Connect extension
                // closes and disposes the previous one.
                s = new Socket(hostEntry.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                s.ReceiveTimeout = 1000;
                s.SendTimeout = 1000;
            }
            return s;
        }



        /// <summary>
        /// Sends the request as UTF-8 with a leading '-' and a trailing NUL plus '_', then reads
        /// until the server closes and decodes each chunk as UTF-8 or ASCII. A failed read starts
        /// the next of three rounds at once, and a failed connect starts it after 50 ms. After the
        /// third failure the result is an empty string.
        /// </summary>
        public static string SocketSendReceive(string server, int port, string request, bool utf8)
        {
            int n = 0;
            String responseData = "";
            int cc = 0;
            Byte[] bytesSent = Encoding.UTF8.GetBytes("-" + request + "\0_");
            Byte[] bytesReceived = new Byte[1024];
            while (++cc <= 3)
            {
                try
                {
                    using (Socket s = GetSocket.ConnectSocket(server, port))
                    {
                        try
                        {
                            s.Send(bytesSent, bytesSent.Length, 0);
                            int resetCode = 11;
                            // A request that starts with "@11" gets no reply read: the method
                            // sleeps 3 s and returns a fixed message. For example, both "@11" and
                            // "@11x" take this path.
                            if (request.IndexOf("@" + resetCode.ToString()) == 0)
                            {
                                System.Threading.Thread.Sleep(3000);
                                return "System wird neu gestartet!";
                            }

                            // Read all data from the server
                            do
                            {
                                // Receive returns 0 only when the peer closes the connection. If
                                // the peer stays silent for 1 s, ReceiveTimeout raises a
                                // SocketException that ends this round.
                                n = s.Receive(bytesReceived, bytesReceived.Length, 0);
                                if (utf8)
                                {
                                    responseData += Encoding.UTF8.GetString(bytesReceived, 0, n);
                                }
                                else
                                    responseData += Encoding.ASCII.GetString(bytesReceived, 0, n);
                            } while (n > 0);

                            return responseData;
                        }
                        catch (Exception e)
                        {
                            // Nothing is rethrown here, so control leaves the using block and the
                            // while loop starts the next round.
                            rw_error_count++;
                            if (cc == 3)
                            {
                                threadException = e;
                            }
                        }
                        finally
                        {
                            s.Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Reached when ConnectSocket throws after its four attempts, so the worst case
                    // is three rounds of four connect attempts each.
                    if (cc == 3)
                    {
                        threadException = e;
                        return "";
                    }
                    System.Threading.Thread.Sleep(50);
                }
            }
            return "";
        }

        /// <summary>
        /// Works like SocketSendReceive, but the caller's bytes are sent without framing and every
        /// round ends with a pause of wt ms after the close.
        /// </summary>
        public static string SocketSendByteArrayReceive(string server, int port, byte[] bytesSent, bool utf8)
        {
            int n = 0;
            int cc = 0;
            Byte[] bytesReceived = new Byte[1024];
            while (++cc <= 3)
            {
                try
                {
                    using (Socket s = GetSocket.ConnectSocket(server, port))
                    {
                        // Declared for each round, so bytes from a failed round never carry into
                        // the next one.
                        String responseData = "";
                        try
                        {
                            s.Send(bytesSent, bytesSent.Length, 0);
                            // Read all data from the server
                            do
                            {
                                n = s.Receive(bytesReceived, bytesReceived.Length, 0);
                                if (utf8)
                                {
                                    responseData += Encoding.UTF8.GetString(bytesReceived, 0, n);
                                }
                                else
                                    responseData += Encoding.ASCII.GetString(bytesReceived, 0, n);
                            } while (n > 0);

                            return responseData;
                        }
                        catch (Exception)
                        {
                            rw_error_count++;
                            if (cc == 3)
                            {
                                // On the third round the error goes to the outer catch, which
                                // records it and returns an empty string. Earlier read failures go
                                // straight to the next round without the 50 ms pause.
                                throw;
                            }
                        }
                        finally
                        {
                            s.Close();
                            System.Threading.Thread.Sleep(wt);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (cc == 3)
                    {
                        threadException = e;
                        return "";
                    }
                    System.Threading.Thread.Sleep(50);
                }
            }
            return "";
        }

        /// <summary>
        /// Connects and only reads, sending nothing, until the server closes the connection. It
        /// makes a single attempt, and any failure yields an empty string.
        /// </summary>
        public static string SocketReceive(string server, int port, bool utf8)
        {
            int n = 0;
            String responseData = "";
            int cc = 0;
            Byte[] bytesReceived = new Byte[1024];
            {
                try
                {
                    using (Socket s = GetSocket.ConnectSocket(server, port))
                        try
                        {
                            // Read all data from the server
                            do
                            {
                                n = s.Receive(bytesReceived, bytesReceived.Length, 0);
                                if (utf8)
                                {
                                    responseData += Encoding.UTF8.GetString(bytesReceived, 0, n);
                                }
                                else
                                    responseData += Encoding.ASCII.GetString(bytesReceived, 0, n);
                            } while (n > 0);
                            return responseData;
                        }
                        catch (Exception e)
                        {
                            rw_error_count++;
                            if (cc == 3)
                            {
                                threadException = e;
                            }
                        }
                        finally
                        {
                            // Shutdown before Close signals to the peer that both directions are
                            // finished before the handle is released.
                            s.Shutdown(SocketShutdown.Both);
                            s.Close();
                            System.Threading.Thread.Sleep(wt);
                        }
                }
                catch (Exception e)
                {
                    if (cc == 3)
                    {
                        threadException = e;
                        return "";
                    }
                    // After a failed connect the method still pauses 100 ms before returning the
                    // empty string.
                    System.Threading.Thread.Sleep(100);
                }
            }
            return "";
        }

        /// <summary>
        /// Reads until at least filesize bytes have arrived, so extra bytes in the last chunk are
        /// kept. If no data arrives for longer than ReceiveTimeout (1 s), that round fails.
        /// After three failed rounds the last exception is rethrown.
        /// </summary>
        public static Byte[] SocketSendReceiveByteArray(string server, int port, string request, int filesize)
        {
            int cc = 0;
            while (++cc <= 3)
                try
                {
                    // The request and buffers are built inside the try, so each retry round starts
                    // with an empty result. The request is framed with a leading '-' and a
                    // trailing space.
                    Byte[] bytesSent = Encoding.UTF8.GetBytes("-" + request + " ");
                    Byte[] bytesReceived = new Byte[1024];
                    Byte[] allRec = new Byte[] { };
                    using (Socket s = GetSocket.ConnectSocket(server, port))
                    {
                        if (s == null)
                        {
                            return null;
                        }


                        try
                        {
                            s.Send(bytesSent, bytesSent.Length, 0);
                            Stopwatch theStopwatch = new Stopwatch();
                            theStopwatch.Start();
                            int section = 0;
                            // Example: filesize 2500 with three full 1024-byte chunks leaves
                            // remaining at -572 and returns 3072 bytes. A filesize of 0 or less
                            // still performs one Receive because the loop tests at its end.
                            int remaining = filesize;
                            do
                            {
                                int n = s.Receive(bytesReceived, 1024, 0);
                                // Only the n bytes actually received are appended, so a short
                                // final chunk adds no stale buffer contents.
                                allRec = GetSocket.AppendTwoByteArrays(allRec, bytesReceived, n);
                                section += n;
                                remaining -= n;
                                // Checked only after Receive returns, and the time since data last
                                // arrived is compared against the per-receive timeout.
                                if (theStopwatch.ElapsedMilliseconds > s.ReceiveTimeout)
                                {
                                    Logging.getInstance().LogError(string.Format("time out ReadCount{0} ", section) + request);
                                    throw new Exception("read timeout ReadFile");
                                }
                                // If the peer closes early, Receive keeps returning 0 and the
                                // stopwatch is not restarted. The loop then repeats until more
                                // than ReceiveTimeout ms have passed and throws.
                                if (n > 0)
                                {
                                    theStopwatch.Restart();
                                }

                            } while (remaining > 0);
                        }
                        catch (Exception e)
                        {
                            throw e;
                        }
                        finally
                        {
                            s.Shutdown(SocketShutdown.Both);
                            s.Close();
                            System.Threading.Thread.Sleep(wt);
                        }
                        return allRec;
                    }
                }
                catch (Exception e)
                {
                    // Each failed round is logged with its number and the request. Rounds 1 and 2
                    // retry after 100 ms, and round 3 rethrows to the caller.
                    Logging.getInstance().LogError(string.Format("RW File fail {0} ", cc) + request);
                    if (cc == 3)
                    {
                        throw e;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            return null;
        }

        /// <summary>
        /// Sends the caller's bytes unchanged and collects every byte until the server closes. It
        /// uses the same three rounds, logging and 100 ms retry pause as the string overload, but
        /// has no size target and no stopwatch.
        /// </summary>
        public static Byte[] SocketSendReceiveByteArray(string server, int port, byte[] bytesSent)
        {
            int cc = 0;

            while (++cc <= 3)
                try
                {
                    Byte[] bytesReceived = new Byte[1024];
                    Byte[] allRec = new Byte[] { };
                    using (Socket s = GetSocket.ConnectSocket(server, port))
                    {
                        if (s == null)
                        {
                            return null;
                        }

                        try
                        {

                            s.Send(bytesSent, bytesSent.Length, 0);
                            int n_buffer = 0;
                            System.Threading.Thread.Sleep(1);
                            do
                            {
                                // Reading stops only at a zero-length Receive, which means the
                                // peer closed in an orderly way. A silent peer trips the 1 s
                                // ReceiveTimeout and fails the round.
                                n_buffer = s.Receive(bytesReceived, 1024, 0);
                                allRec = GetSocket.AppendTwoByteArrays(allRec, bytesReceived, n_buffer);

                            } while (n_buffer > 0);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        finally
                        {
                            s.Shutdown(SocketShutdown.Both);
                            s.Close();
                            System.Threading.Thread.Sleep(wt);
                        }
                        return allRec;
                    }
                }
                catch (Exception e)
                {
                    Logging.getInstance().LogError(string.Format("RW File fail {0} ", cc));
                    if (cc == 3)
                    {
                        throw e;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            return null;
        }

        /// <summary>
        /// Returns a new array with all of arrayA followed by the first countB bytes of arrayB, and
        /// leaves both inputs unchanged. Example: an arrayA of 1024 bytes and a countB of 300 give
        /// 1324 bytes. Each call copies the whole accumulated array again.
        /// </summary>
        public static byte[] AppendTwoByteArrays(byte[] arrayA, byte[] arrayB, int countB)
        {
            // The resulting array will have sufficient space to store all elements in both originating arrays
            byte[] newArray = new byte[arrayA.Length + countB];

            // Copy the contents of each originating array
            Buffer.BlockCopy(arrayA, 0, newArray, 0, arrayA.Length);
            // A countB larger than arrayB's length makes BlockCopy throw ArgumentException, and a
            // countB of 0 yields a plain copy of arrayA.
            Buffer.BlockCopy(arrayB, 0, newArray, arrayA.Length, countB);
            return newArray;
        }
    }
}
