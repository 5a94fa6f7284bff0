using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using umsr_port;
using Xunit;

// The socket tests wait on loopback peers with the code's own short time-outs: test classes run one
// after another, so that no other test's load decides whether a time-out is reached.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace umsr.Tests
{
    public class GetSocketTests
    {
        /// <summary>
        /// Like the device, every connection is answered: a connect attempt that timed out on the
        /// client side may still have been queued here.
        /// </summary>
        static Task Serve(TcpListener listener, System.Action<Socket> answer)
        {
            return Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    Socket client;
                    try { client = listener.AcceptSocket(); }
                    catch (SocketException) { return; }
                    try
                    {
                        answer(client);
                        client.Shutdown(SocketShutdown.Send);
                    }
                    catch (SocketException) { }
                    client.Close();
                }
            }, TaskCreationOptions.LongRunning);
        }

        [Fact]
        public void SocketReceiveReadsEverythingUntilTheDeviceCloses()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task server = Serve(listener, client =>
            {
                client.Send(Encoding.ASCII.GetBytes("1;2.5;3\n"));
                client.Send(Encoding.ASCII.GetBytes("4;5.5;6\n"));
            });

            string text = GetSocket.SocketReceive("127.0.0.1", port, true);

            listener.Stop();
            server.Wait(5000);
            Assert.Equal("1;2.5;3\n4;5.5;6\n", text);
        }

        [Fact]
        public void SocketReceiveGivesEmptyTextWhereNothingListens()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Assert.Equal("", GetSocket.SocketReceive("127.0.0.1", port, true));
        }

        [Fact]
        public void FileSentSlowerThanTheTimeoutButWithShortGaps_IsReadWhole()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Six pieces of 100 bytes, 300 ms apart: 1.5 s in all, against a 1 s receive timeout.
            Task server = Serve(listener, client =>
            {
                client.Receive(new byte[256]);
                for (int i = 0; i < 6; i++)
                {
                    if (i > 0) Thread.Sleep(300);
                    client.Send(Enumerable.Repeat((byte)('a' + i), 100).ToArray());
                }
            });

            byte[] file = GetSocket.SocketSendReceiveByteArray("127.0.0.1", port, "CONF/vv.bin", 600);

            listener.Stop();
            server.Wait(5000);
            Assert.Equal(600, file.Length);
            Assert.Equal((byte)'f', file[599]);
        }
    }
}
