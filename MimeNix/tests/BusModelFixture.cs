/*
 * Opens one bus model on the serial port named by ALTAROBUS_PORT for all tests of the "bus"
 * collection and stops it after the last of them; the assembly attribute runs tests one at a time,
 * as they share that bus.
 */
using System;
using MimeNix.Model;
using Xunit;
using static OblaZa.AltaroBusAPI;
using static OblaZa.AltaroBusProtocol;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MimeNix.Tests
{
    /// <summary>
    /// One AltaroBusCommunicatorModel on the bus stand-in (nodes 1 AS4 and 2 TM1), opened on the
    /// serial port stand-in that ./test.sh makes.
    /// </summary>
    public class BusModelFixture : IDisposable
    {
        public readonly AltaroBusCommunicatorModel Model = new AltaroBusCommunicatorModel();
        public readonly string Port = Environment.GetEnvironmentVariable("ALTAROBUS_PORT");

        public BusModelFixture()
        {
            Assert.False(string.IsNullOrEmpty(Port), "ALTAROBUS_PORT names the serial port stand-in: run the tests through ./test.sh");
            // Non-blocking init must return 0; a failure here fails every test in the collection.
            Assert.Equal(0, Model.AltaroBusProtocolInit(Port, LibraryBlockingMode.NON_BLOCKING));
        }

        public static void Ok(OperationResult_t result) => Assert.Equal(GenericMsgResponseCode.RESP_OK, result.eGenericMsgResponseCode);

        public void Dispose()
        {
            Model.AltaroBusProtocolStop(Port);
        }
    }

    /// <summary>
    /// Binds the name "bus" to the fixture, so xUnit builds one instance for all classes in that
    /// collection.
    /// </summary>
    [CollectionDefinition("bus")]
    public class BusCollection : ICollectionFixture<BusModelFixture>
    {
    }
}
