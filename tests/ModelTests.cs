/*
 * Tests that the device model turns its objects into byte images and back. A sample analog-in
 * record is decoded by pmBlockFactory and must be written back unchanged at the block's config
 * address. Meta strings must survive a 250-byte slot, and a parameter list's image must be
 * readable by a second list. Parameters must land at or above SYSTEM_PARAMETER_Addr without
 * touching the block records. One test clears a block in a pmBlockList and captures the region
 * writes it sends to a loopback TCP listener, with the umsr_data singleton's main_pmSystem set
 * only for that test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using umsr_port;
using umsr_port.pm;
using umsr_port.pm.bl;
using umsr_port.system;
using Xunit;

namespace umsr.Tests
{
    /// <summary>
    /// The library's device model: block records and meta slots, the parameter image. (The user
    /// error mask is not tested here: pmErrorCodeList.UpdateErrorEntry calls
    /// pmUserErrorConfig.DescText, which uses WPF's Application.)
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// Builds a 20-byte record: byte 0 is the function code and byte 1 is 0x2D. Three floats
        /// sit at offsets 2, 6 and 10, four bytes each in BitConverter's byte order. Byte 14 is 7,
        /// and bytes 15 to 19 stay zero.
        /// </summary>
        private static byte[] AnalogInRecord()
        {
            byte[] rec = new byte[20];
            rec[0] = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN;
            rec[1] = 0x2D;
            Buffer.BlockCopy(BitConverter.GetBytes(1.5f), 0, rec, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(-2.25f), 0, rec, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(0.125f), 0, rec, 10, 4);
            rec[14] = 7;
            return rec;
        }

        [Fact]
        public void BlockRecord_DecodedByFactory_IsWrittenBackUnchanged()
        {
            byte[] rec = AnalogInRecord();
            // The record's function code is ANALOG_IN, so the test expects the factory to return
            // that subclass, already marked as set.
            pmBlock block = pmBlockFactory.GetBlock(null, 3, rec);

            Assert.IsType<pmBlock_Analog_In>(block);
            Assert.True(block.IsSet);
            // The image only needs to be long enough to hold record 3 at its config address.
            byte[] image = new byte[3412];
            block.WriteParameter(image);

            int addr = (int)pmBlockFactory.GetConfigAddresFromId(3);
            // Only bytes 0 to 14, the ones the record fills, are compared; the trailing zero bytes
            // are not checked.
            Assert.Equal(rec.Take(15), image.Skip(addr).Take(15));
        }

        [Fact]
        public void MetaSlot_WrittenIntoImage_IsReadBackByAnotherBlock()
        {
            pmBlock block = pmBlockFactory.GetBlock(null, 7, AnalogInRecord());
            block.Label = "Vorlauf Süd";
            block.Unit = "°C";
            block.Format = "F2";
            block.Kategory = "Heizung";
            block.Desc = "Temperatur am Vorlauf";
            block.Modul = PORTMODUL.MODUL_ANALOG_10V_IN;
            // 62500 bytes is 250 slots of 250 bytes, so block 7's slot starts at 7 * 250 = 1750.
            byte[] meta = new byte[62500];
            block.WriteMetaParameter(meta);

            // This overload builds a bare block from an id and a function, so every meta value
            // checked below can only come from the slice.
            pmBlock other = pmBlockFactory.GetBlock(7, BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN);
            other.InitMetaDate(meta.Skip(7 * 250).Take(250).ToArray());

            // "Süd" and "°C" check that characters outside ASCII survive the slot's encoding.
            Assert.Equal("Vorlauf Süd", other.Label);
            Assert.Equal("°C", other.Unit);
            Assert.Equal("F2", other.Format);
            Assert.Equal("Heizung", other.Kategory);
            Assert.Equal("Temperatur am Vorlauf", other.Desc);
            Assert.Equal(PORTMODUL.MODUL_ANALOG_10V_IN, other.Modul);
        }

        [Fact]
        public void ParameterImage_WrittenByOneList_IsReadByAnother()
        {
            pmParameter p1 = new pmParameter(null);
            p1.ADCVRef.Value = "2.75";
            p1.BoardName.Value = "Linie 1";
            p1.IPAdresse.Value = "10_0_0_7";
            p1.AdminCode.Value = "4711";
            byte[] image = new byte[8100];
            p1.WriteAllParamToByteArray(image);

            pmParameter p2 = new pmParameter(null);
            p2.UpdateAllParamFromByteArray(image);

            Assert.Equal("2.75", p2.ADCVRef.Value);
            Assert.Equal("Linie 1", p2.BoardName.Value);
            Assert.Equal("10_0_0_7", p2.IPAdresse.Value);
            Assert.Equal("4711", p2.AdminCode.Value);
            // Loading a value from the image is expected not to mark it as edited.
            Assert.False(p2.IPAdresse.IsValEdit);
        }

        [Fact]
        public void ParameterImage_HoldsTheParametersInTheSystemArea_AboveTheBlockRecords()
        {
            byte[] image = new byte[8100];
            pmBlockFactory.GetBlock(null, 1, AnalogInRecord()).WriteParameter(image);
            // Snapshot of everything below the system area, taken after block 1 is written and
            // before the parameters are.
            byte[] blocks = image.Take(pmBlockFactory.SYSTEM_PARAMETER_Addr).ToArray();
            pmParameter p = new pmParameter(null);
            p.BoardName.Value = "Linie 1";
            p.WriteAllParamToByteArray(image);

            Assert.Equal(blocks, image.Take(pmBlockFactory.SYSTEM_PARAMETER_Addr));
            int addr = pmBlockFactory.SYSTEM_PARAMETER_Addr + (int)p.BoardName.Adresse;
            // "Linie 1" is 7 characters, so exactly 7 bytes are read at the parameter's offset
            // within the system area.
            Assert.Equal("Linie 1", Encoding.Latin1.GetString(image, addr, 7));
        }

        /// <summary>
        /// Answers region writes (command 206: "ok", then takes the bytes) and keeps them by region
        /// and address; any other request gets "ok" and the connection closes.
        /// </summary>
        private static Dictionary<string, byte[]> ServeWrites(TcpListener listener)
        {
            // The server task and the test both touch this dictionary, and each side locks it.
            Dictionary<string, byte[]> writes = new Dictionary<string, byte[]>();
            Task.Run(() =>
            {
                while (true)
                {
                    Socket client;
                    // Stopping the listener makes AcceptSocket throw, which ends the loop and the
                    // task.
                    try { client = listener.AcceptSocket(); }
                    catch (SocketException) { return; }
                    using (client)
                    {
                        byte[] buffer = new byte[512];
                        // One Receive of up to 512 bytes is taken as the whole request header.
                        string request = Encoding.UTF8.GetString(buffer, 0, client.Receive(buffer));
                        client.Send(Encoding.ASCII.GetBytes("ok"));
                        if (!request.StartsWith("-@206_")) continue;
                        // Fields are split on '_': f[2] is the region, f[3] the address, f[4] the
                        // byte count. A header whose third to fifth fields are 5, 500 and 250 is
                        // stored under "5/500" with 250 bytes.
                        string[] f = request.TrimEnd(' ').Split('_');
                        byte[] data = new byte[int.Parse(f[4])];
                        // Receive can return fewer bytes than asked for, so it repeats until the
                        // whole count has arrived.
                        for (int n = 0; n < data.Length;) n += client.Receive(data, n, data.Length - n, SocketFlags.None);
                        lock (writes) writes[f[2] + "/" + f[3]] = data;
                    }
                }
            });
            return writes;
        }

        [Fact]
        public void ClearedBlock_WritesItsEmptyRecordThroughTheMainSystem()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint
            // below.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Dictionary<string, byte[]> writes = ServeWrites(listener);
            // The interface's constructor needs WPF's Application; its transport does not.
            pmNetInterface net = (pmNetInterface)RuntimeHelpers.GetUninitializedObject(typeof(pmNetInterface));
            // GetUninitializedObject runs no constructor or field initializer, so the base class's
            // private lockob field is given an object here.
            typeof(pmInterface).GetField("lockob", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(net, new object());
            net.IPAdresse = "127.0.0.1";
            net.tcpport = ((IPEndPoint)listener.LocalEndpoint).Port;
            pmSystem sys = new pmSystem();
            sys.command = new pmCommand(net);
            // The singleton gets the same system that the list holds, and it is cleared after the
            // call so that later tests do not share it.
            umsr_data.getInstance().main_pmSystem = sys;
            pmBlockList list = new pmBlockList(sys);
            for (byte i = 0; i < 3; i++)
                list.Add(pmBlockFactory.GetBlock(null, i, AnalogInRecord()));

            // Expected traffic: region 1 at block 2's config address gets the two-byte empty
            // record, and region 5 at address 500 = 2 * 250 gets block 2's 250-byte meta slot.
            list.ClearBlock(2);
            listener.Stop();
            umsr_data.getInstance().main_pmSystem = null;

            Assert.IsType<pmBlock_Keine_Funktion>(list[2]);
            lock (writes)
            {
                Assert.Equal(new byte[] { (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION, 0 }, writes["1/" + pmBlockFactory.GetConfigAddresFromId(2)]);
                Assert.Equal(250, writes["5/500"].Length);
            }
        }

        [Fact]
        public void DefaultParameterImage_TakesSpaceSeparatedDefaults()
        {
            pmParameter p1 = new pmParameter(null);
            byte[] image = new byte[8100];
            p1.WriteAllDefaultParamToByteArray(image);

            pmParameter p2 = new pmParameter(null);
            p2.UpdateAllParamFromByteArray(image);

            // These values come from the parameters' defaults, since nothing was set on p1.
            Assert.Equal("192_168_178_80", p2.IPAdresse.Value);
            Assert.Equal("pmDevice", p2.BoardName.Value);
            Assert.Equal("2.5", p2.ADCVRef.Value);
        }
    }
}
