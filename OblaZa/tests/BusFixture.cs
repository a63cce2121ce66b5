using System;
using System.Text;
using OblaZa;
using Xunit;
using static OblaZa.AltaroBusAPI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OblaZa.Tests
{
    /// <summary>
    /// The bus stand-in holds one bus a process. Before the first init the fixture records what an
    /// uninitialised library answers, then initialises it with three nodes (node 3 is the one that
    /// goes into its boot loader).
    /// </summary>
    public class BusFixture
    {
        public const AltaroBusProtocol.LibraryBlockingMode Mode = AltaroBusProtocol.LibraryBlockingMode.BLOCKING;
        public OperationResult_t BeforeInit;

        public BusFixture()
        {
            Environment.SetEnvironmentVariable("ALTAROBUS_NODES", "1:ALTARO AS4,2:ALTARO TM1,3:ALTARO AS4");
            BeforeInit = SendNopCmd(1, Mode);
            AltaroBusProtocol.AltaroBusProtocolInitTCP();
            AltaroBusProtocol.AltaroBusProtocolStop("");
        }

        public static unsafe string Text(byte* bytes)
        {
            var buffer = new byte[15];
            for (int i = 0; i < 15; i++) buffer[i] = bytes[i];
            return Encoding.ASCII.GetString(buffer).TrimEnd('\0', ' ');
        }

        public static byte[] Fixed(string text) => Encoding.ASCII.GetBytes(text.PadRight(15));

        public static void Ok(OperationResult_t result) => Assert.Equal(GenericMsgResponseCode.RESP_OK, result.eGenericMsgResponseCode);

        /// <summary>An acquisition of about the given time on one node, or on every node for 0.</summary>
        public static void Acquire(uint node, FileMarkerInfo_t marker, int milliseconds)
        {
            Ok(SendStartAcquisitionCmd(node, marker, Mode));
            System.Threading.Thread.Sleep(milliseconds);
            Ok(SendStopAcquisitionCmd(node, Mode));
        }
    }

    [CollectionDefinition("bus")]
    public class BusCollection : ICollectionFixture<BusFixture>
    {
    }
}
