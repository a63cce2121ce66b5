/*
 * Tests the session calls of the native library directly: serial init and stop with their return
 * codes, a TCP session fed through managed callbacks, the version queries, and what a command
 * returns without a session or for a missing node. The fixture leaves the library uninitialised,
 * so each test that opens a session closes it again.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ObmeZo.TCP;
using Xunit;
using static OblaZa.AltaroBusAPI;
using static OblaZa.AltaroBusProtocol;

namespace OblaZa.Tests
{
    [Collection("bus")]
    public class BusSessionTests
    {
        private readonly BusFixture bus;
        /// <summary>
        /// Static, so the delegates in tcp and the queue they read stay reachable while the native
        /// driver may call them.
        /// </summary>
        private static readonly ConcurrentQueue<byte> incoming = new ConcurrentQueue<byte>();
        private static TCP_interface tcp;

        public BusSessionTests(BusFixture bus)
        {
            this.bus = bus;
        }

        [Fact]
        public void SerialSessionStartsOnceStopsAndStartsAgain()
        {
            string port = Environment.GetEnvironmentVariable("ALTAROBUS_PORT");
            Assert.False(string.IsNullOrEmpty(port), "ALTAROBUS_PORT names the serial port stand-in: run the tests through ./test.sh");

            // An unopenable port returns -1 and leaves no session.
            Assert.Equal(-1, AltaroBusProtocolInit("/nonexistent/ttyBus", LibraryBlockingMode.NON_BLOCKING));
            Assert.False(AltaroBusProtocolIsInitialized());
            Assert.Equal(0, AltaroBusProtocolInit(port, LibraryBlockingMode.NON_BLOCKING));
            Assert.True(AltaroBusProtocolIsInitialized());
            // While a session is open, a second init, serial or TCP, returns -2.
            Assert.Equal(-2, AltaroBusProtocolInit(port, LibraryBlockingMode.NON_BLOCKING));
            Assert.Equal(-2, AltaroBusProtocolInitTCP());
            BusFixture.Ok(SendNopCmd(1, BusFixture.Mode));

            Assert.Equal(0, AltaroBusProtocolStop(port));
            Assert.False(AltaroBusProtocolIsInitialized());
            Assert.Equal(0, AltaroBusProtocolInit(port, LibraryBlockingMode.BLOCKING));
            Assert.Equal(0, AltaroBusProtocolStop(port));
        }

        [Fact]
        public void TcpSessionDrainsWhatArrivesThroughTheTcpInterface()
        {
            tcp.TCPGetByte = (ref byte data) => incoming.TryDequeue(out data) ? (byte)1 : (byte)0;
            // Dequeues up to 255 bytes, copies all 255 buffer bytes to the native buffer and
            // reports the real count in length; returns 1 only when a byte was read.
            tcp.TCPGetBuffer = (IntPtr buffer, ref byte length) =>
            {
                var bytes = new byte[255];
                byte n = 0;
                while (n < 255 && incoming.TryDequeue(out bytes[n])) n++;
                Marshal.Copy(bytes, 0, buffer, 255);
                length = n;
                return n > 0 ? (byte)1 : (byte)0;
            };
            // Outgoing bytes are dropped; only reading is checked.
            tcp.TCPSendData = (IntPtr buffer, uint length) => { };
            tcp.InitTCP = () => { };

            Assert.Equal(0, AltaroBusProtocolInitTCP());
            Assert.True(AltaroBusProtocolIsInitialized());
            AltaroBusUart.SerialDriverSetTCPmode(ref tcp);
            // 700 bytes (0 to 255, wrapping) are more than one 255-byte buffer holds.
            foreach (byte b in Enumerable.Range(0, 700).Select(i => (byte)i)) incoming.Enqueue(b);
            // Waits up to 2 seconds (200 × 10 ms) for the driver to empty the queue.
            for (int i = 0; i < 200 && !incoming.IsEmpty; i++) Thread.Sleep(10);
            Assert.True(incoming.IsEmpty);
            // A TCP session is stopped with an empty port name.
            Assert.Equal(0, AltaroBusProtocolStop(""));
            Assert.False(AltaroBusProtocolIsInitialized());
        }

        [Fact]
        public void VersionsAndPresetUnit()
        {
            AltaroBusVersion native = GetOblaZa_x86_Version();
            Assert.Equal(new uint[] { 1, 0, 0, 0 }, new[] { native.u32Major, native.u32Minor, native.u32Build, native.u32Revision });
            Version assembly = typeof(AltaroBusAPI).Assembly.GetName().Version;
            AltaroBusVersion managed = GetOblaZa_net_Version();
            Assert.Equal(new[] { assembly.Major, assembly.Minor, assembly.Build, assembly.Revision }, new[] { (int)managed.u32Major, (int)managed.u32Minor, (int)managed.u32Build, (int)managed.u32Revision });
            Assert.Equal("ox", GetUnitForSelectedPreset((byte)ChannelCfgPreset_t.CFG_PT100));
        }

        [Fact]
        public void NothingAnswersBeforeInitOrForAnUnknownNode()
        {
            // Before init a command fails with OP_TIMEOUT and the fault flag set; a node missing
            // from the bus times out the same way.
            Assert.Equal(1, bus.BeforeInit.boOperationFault);
            Assert.Equal(OpComunicationReturnCode.OP_TIMEOUT, bus.BeforeInit.eComunicationOpReturnCode);
            Assert.Equal(OpComunicationReturnCode.OP_TIMEOUT, SendNopCmd(42, BusFixture.Mode).eComunicationOpReturnCode);
        }
    }
}
