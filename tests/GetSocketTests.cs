using System.Net;
using System.Net.Sockets;
using System.Text;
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
        [Fact]
        public void SocketReceiveReadsEverythingUntilTheDeviceCloses()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Like the device, every connection is answered: a connect attempt that timed out on
            // the client side may still have been queued here.
            Task server = Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    Socket client;
                    try { client = listener.AcceptSocket(); }
                    catch (SocketException) { return; }
                    try
                    {
                        client.Send(Encoding.ASCII.GetBytes("1;2.5;3\n"));
                        client.Send(Encoding.ASCII.GetBytes("4;5.5;6\n"));
                        client.Shutdown(SocketShutdown.Send);
                    }
                    catch (SocketException) { }
                    client.Close();
                }
            }, TaskCreationOptions.LongRunning);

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
    }
}
