/*
 * Exercises the demo communicator without a bus: its discovery yields three nodes, settings
 * written through it are read back, and out-of-range indices answer with error codes. Each test
 * builds its own FakeCommunicatorModel, so no state carries from one test to another.
 */
using System.Collections.Generic;
using System.Text;
using MimeNix.Data;
using MimeNix.Model;
using Xunit;
using static OblaZa.AltaroBusAPI;
using static OblaZa.AltaroBusProtocol;

namespace MimeNix.Tests
{
    public class FakeCommunicatorModelTests
    {
        /// <summary>
        /// s8PartNumber is a fixed 15-byte buffer; trailing NULs are trimmed so the text matches
        /// the names GetNew accepts.
        /// </summary>
        private static unsafe string PartNumber(NodeInfo info)
        {
            var bytes = new byte[15];
            for (int i = 0; i < 15; i++) bytes[i] = info.s8PartNumber[i];
            return Encoding.ASCII.GetString(bytes).TrimEnd('\0');
        }

        [Fact]
        public void DemoDiscoveryBuildsTheNodes()
        {
            ICommunicatorModel model = new FakeCommunicatorModel();
            Assert.Equal(0, model.AltaroBusProtocolInit("COM1", LibraryBlockingMode.NON_BLOCKING));
            Assert.True(model.AltaroBusProtocolIsInitialized());

            byte count = 0;
            Assert.Equal(GenericMsgResponseCode.RESP_OK, model.SendGetSystemNodeCountCmd(LibraryBlockingMode.BLOCKING, ref count).eGenericMsgResponseCode);
            var ids = new uint[count];
            model.SendGetSystemNodeListCmd(LibraryBlockingMode.BLOCKING, count, ref ids);
            Assert.Equal(new uint[] { 1, 2, 3 }, ids);

            var types = new List<System.Type>();
            foreach (uint id in ids)
            {
                var info = new NodeInfo();
                Assert.Equal(GenericMsgResponseCode.RESP_OK, model.SendGetNodeInfoCmd(id, LibraryBlockingMode.BLOCKING, ref info).eGenericMsgResponseCode);
                // Every demo node reports four channels.
                Assert.Equal(4, info.u8ChannelCount);
                types.Add(NodeDataBase.GetNew(PartNumber(info)).GetType());
            }
            // Nodes 1 and 2 are AS4 and node 3 is TM1, which is why node 3 takes the TM1 settings
            // below.
            Assert.Equal(new[] { typeof(As4NodeData), typeof(As4NodeData), typeof(Tm1NodeData) }, types);
            // The demo reports the same major version as the managed library.
            Assert.Equal(GetOblaZa_net_Version().u32Major, model.GetOblaZa_net_Version().u32Major);
        }

        [Fact]
        public void DemoSettingsAreReadBack()
        {
            ICommunicatorModel model = new FakeCommunicatorModel();
            model.SendSetChannelNameStringCmd(1, LibraryBlockingMode.BLOCKING, 2, "Pressure");
            string name = null;
            model.SendGetChannelNameStringCmd(1, LibraryBlockingMode.BLOCKING, 2, ref name);
            // The name comes back as written, without the 15-character padding seen on the bus.
            Assert.Equal("Pressure", name);

            model.SendSetNodeConfigurationTM1Cmd(3, LibraryBlockingMode.BLOCKING, new NodeUserConfigurationParameters_TM1_t { u32UploadPeriod = 42, u8Spare1 = 0 });
            var tm1 = new NodeUserConfigurationParameters_TM1_t();
            model.SendGetNodeConfigurationTM1Cmd(3, LibraryBlockingMode.BLOCKING, ref tm1);
            Assert.Equal(42u, tm1.u32UploadPeriod);
            Assert.Equal(0, tm1.u8Spare1);

            model.SendSetNodeConfigurationAS4Cmd(1, LibraryBlockingMode.BLOCKING, new NodeUserConfigurationParameters_AS4_t { u32MultifilePeriod = 5, u8MultifileEnabled = 1 });
            var as4 = new NodeUserConfigurationParameters_AS4_t();
            model.SendGetNodeConfigurationAS4Cmd(1, LibraryBlockingMode.BLOCKING, ref as4);
            Assert.Equal(5u, as4.u32MultifilePeriod);

            model.SendSetNodeNameStringCmd(1, LibraryBlockingMode.BLOCKING, "Bridge");
            var info = new NodeInfo();
            model.SendGetNodeInfoCmd(1, LibraryBlockingMode.BLOCKING, ref info);
            // Only the first byte of the fixed name buffer is checked.
            unsafe { Assert.Equal((byte)'B', info.s8Name[0]); }
        }

        [Fact]
        public void DemoIndexChecksAnswerErrors()
        {
            ICommunicatorModel model = new FakeCommunicatorModel();
            string name = "kept";
            // Channel indices start at 1, so 0 is rejected and the ref argument keeps its prior
            // value.
            Assert.Equal(GenericMsgResponseCode.RESP_WRONG_PARAM, model.SendGetChannelNameStringCmd(1, LibraryBlockingMode.BLOCKING, 0, ref name).eGenericMsgResponseCode);
            Assert.Equal("kept", name);
            // With four channels, index 5 is rejected too.
            Assert.Equal(GenericMsgResponseCode.RESP_WRONG_PARAM, model.SendSetChannelNameStringCmd(1, LibraryBlockingMode.BLOCKING, 5, "x").eGenericMsgResponseCode);
            var info = new NodeInfo();
            // Node 4 is past the three demo nodes.
            Assert.Equal(GenericMsgResponseCode.RESP_WRONG_PARAM, model.SendGetNodeInfoCmd(4, LibraryBlockingMode.BLOCKING, ref info).eGenericMsgResponseCode);
            var file = new FileInfo();
            // Node 1 has files 0 to 2: index 3 is not found, and index 2 answers with 296 samples.
            Assert.Equal(GenericMsgResponseCode.RESP_FILE_NOT_FOUND, model.SendGetFileRecordInfoCmd(1, 3, LibraryBlockingMode.BLOCKING, ref file).eGenericMsgResponseCode);
            Assert.Equal(GenericMsgResponseCode.RESP_OK, model.SendGetFileRecordInfoCmd(1, 2, LibraryBlockingMode.BLOCKING, ref file).eGenericMsgResponseCode);
            Assert.Equal(296UL, file.u64SampleCount);
        }
    }
}
