using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using umsr_port;
using umsr_port.system;
using Xunit;

namespace umsr.Tests
{
    /// <summary>
    /// The device search and status of the library (ExistingDviceList, pmSystemStatus) against a
    /// loopback listener that answers like a device, the reading of the device's error answers,
    /// and the licence lookup of the connection dialog.
    /// </summary>
    public class DeviceStatusTests
    {
        /// <summary>
        /// Answers the short info request (command 1) and the state info request (command 38) in
        /// the network framing ("-" command NUL "_"), then closes the connection.
        /// </summary>
        private sealed class LoopbackDevice : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, and Port reads the chosen one back from
            /// LocalEndpoint after Start.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public string ShortInfo = "0A1B2C\tTestBoard\t4.2\t0\t0\t0\t0\t0\t0\t123456\x04\n";
            /// <summary>
            /// Volatile because tests replace this answer while Serve reads it on a thread-pool
            /// thread.
            /// </summary>
            public volatile string StateAnswer = "256\t3\t5\t1\t86400\t1.25\t23.5\t987654\t254\x04\n";

            public LoopbackDevice()
            {
                listener.Start();
                // Serve is not awaited and keeps running on the thread pool for as long as the
                // listener is started.
                Task.Run(Serve);
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            private async Task Serve()
            {
                while (true)
                {
                    TcpClient client;
                    // Once Dispose stops the listener, the pending accept throws and Serve
                    // returns, which ends the loop.
                    try { client = await listener.AcceptTcpClientAsync(); }
                    catch (Exception) { return; }
                    using (client)
                    {
                        NetworkStream stream = client.GetStream();
                        byte[] buffer = new byte[256];
                        string request = "";
                        // A request may arrive split over several reads, so the pieces are joined
                        // until the closing NUL and underscore appear or the client closes its
                        // side.
                        while (!request.Contains("\0_"))
                        {
                            int n = stream.Read(buffer, 0, buffer.Length);
                            if (n == 0) break;
                            request += Encoding.UTF8.GetString(buffer, 0, n);
                        }
                        // Any request that starts with neither known prefix is answered with "e2",
                        // which AnalyseResult treats as an error.
                        string answer = request.StartsWith("-@1_\0") ? ShortInfo : request.StartsWith("-@38\0") ? StateAnswer : "e2";
                        byte[] bytes = Encoding.UTF8.GetBytes(answer);
                        // Leaving the using block then closes the connection, so each connection
                        // carries exactly one answer.
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }

            public void Dispose() => listener.Stop();
        }

        private static ExistingDviceList ScanLoopback(LoopbackDevice device, int count)
        {
            // umsr_data is a singleton, so these scan settings persist for later tests; each test
            // therefore sets them again through this helper.
            umsr_data data = umsr_data.getInstance();
            data.ScanNetArea = true;
            data.ScanStartIP = IPAddress.Parse("127.0.0.1");
            data.ScanIPCount = count;
            ExistingDviceList list = new ExistingDviceList();
            list.tcpport = device.Port;
            list.UpdateList();
            return list;
        }

        [Fact]
        public void FoundDevice_CarriesIdentityAndStatusValuesOfItsAnswers()
        {
            using (LoopbackDevice device = new LoopbackDevice())
            {
                ExistingDviceList list = ScanLoopback(device, 1);

                // The test expects the identity fields to come from ShortInfo: the first field as
                // BoardID, the second as BoardName and the last as SystemSerialNumber.
                umsr_port.pm.pmSystemStatus status = Assert.Single(list);
                Assert.Equal("127.0.0.1", status.IPAddrText);
                Assert.Equal("TestBoard", status.BoardName);
                Assert.Equal("0A1B2C", status.BoardID);
                Assert.Equal("123456", status.SystemSerialNumber);
                Assert.Equal(256u, status.SystemErrorCode);
                Assert.Equal(3u, status.UserErrorCode);
                Assert.Equal(5, status.State);
                Assert.True(status.IsPowerOn);
                // The test expects the fifth state field, 86400, to read as 2 January 2000, and
                // the last field, 254, to leave XsettingsA_CheckSysState false.
                Assert.Equal(new DateTime(2000, 1, 2), status.BoardTime);
                Assert.Equal(1.25, status.Current);
                Assert.Equal(23.5, status.Temperatur);
                Assert.Equal(987654u, status.CurrentRFIDCode);
                Assert.False(status.XsettingsA_CheckSysState);
                Assert.True(status.IsConnected);
            }
        }

        [Fact]
        public void ScanOfTwoAddresses_ListsTheOneThatAnswers_AndUpdatesItInPlace()
        {
            using (LoopbackDevice device = new LoopbackDevice())
            {
                ExistingDviceList list = ScanLoopback(device, 2);
                umsr_port.pm.pmSystemStatus first = Assert.Single(list);
                Assert.Contains(list.loglist, line => line.Contains("127.0.0.2"));

                // A second scan has to update the entry already found rather than add a new one.
                // Assert.Same checks the object identity, and the last field, now 1, sets
                // XsettingsA_CheckSysState.
                device.StateAnswer = "0\t0\t7\t0\t0\t0\t0\t0\t1\x04\n";
                list.UpdateList();

                Assert.Same(first, Assert.Single(list));
                Assert.Equal(7, first.State);
                Assert.True(first.XsettingsA_CheckSysState);
            }
        }

        [Fact]
        public void FailedStateRead_MarksTheDeviceNotConnected()
        {
            using (LoopbackDevice device = new LoopbackDevice())
            {
                // The short info request still succeeds, so the device is found; only the state
                // read gets an error answer.
                device.StateAnswer = "e3";
                ExistingDviceList list = ScanLoopback(device, 1);

                Assert.False(Assert.Single(list).IsConnected);
            }
        }

        [Fact]
        public void ParameterErrorWithItsMask_IsAnError_ADataAnswerStartingLikeItIsNot()
        {
            // "e2" and a parameter error "e7" followed by spaces and a mask both count as errors,
            // while a data answer that only happens to begin with "e7" does not.
            Assert.False(pmCommand.AnalyseResult("e2"));
            Assert.False(pmCommand.AnalyseResult("e7   0034"));
            Assert.True(pmCommand.AnalyseResult("e7A1B2\tTestBoard\t4.2\x04\n"));
        }

        [Fact]
        public void LicenceLookup_WithoutLicenceSource_GivesNoLicense()
        {
            ComInfo info = new ComInfo();
            info.SerialNumber = "123 456";

            // This test provides no licence source, so the lookup falls back to the no-licence
            // text and leaves the licence invalid.
            info.ValidateLizence();

            Assert.Equal("no license available", info.LicenseText);
            Assert.False(info.IsLicenseValid);
        }
    }
}
