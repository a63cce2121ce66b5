/*
 * Runs bus API commands against three nodes with ids 1 to 3, where node 1 takes the AS4 commands
 * and node 2 the TM1 ones. The tests cover discovery and node info, names and the clock, channel
 * configuration and its stored zero, node-type settings and status, an acquisition with its stored
 * file, channel index checks, and a firmware update after which node 3 stops answering. All tests
 * share node state through the "bus" collection, so several of them put back what they change,
 * such as the clock and the factory channel settings.
 */
using System.Threading;
using Xunit;
using static OblaZa.AltaroBusAPI;
using static OblaZa.Tests.BusFixture;

namespace OblaZa.Tests
{
    [Collection("bus")]
    public class NodeCommandTests
    {
        public NodeCommandTests(BusFixture bus)
        {
        }

        [Fact]
        public unsafe void DiscoveryListsTheConfiguredNodes()
        {
            byte count = 0;
            Ok(SendGetSystemNodeCountCmd(1, Mode, ref count));
            // The count is read first because it sizes the id array that the list call fills.
            Assert.Equal(3, count);
            var ids = new uint[count];
            Ok(SendGetSystemNodeListCmd(1, Mode, count, ids));
            Assert.Equal(new uint[] { 1, 2, 3 }, ids);

            var info = new NodeInfo();
            Ok(SendGetNodeInfoCmd(2, Mode, ref info));
            Assert.Equal("ALTARO TM1", Text(info.s8PartNumber));
            Assert.Equal(4, info.u8ChannelCount);
            Assert.NotEqual(0u, info.u32UniqueID);
        }

        [Fact]
        public unsafe void NamesSerialNumberAndClockAreReadBack()
        {
            Ok(SendSetNodeNameStringCmd(1, Mode, Fixed("Bridge north")));
            Ok(SendSetNodeSerialNumberStringCmd(1, Mode, Fixed("SN-4711")));
            var info = new NodeInfo();
            Ok(SendGetNodeInfoCmd(1, Mode, ref info));
            Assert.Equal("Bridge north", Text(info.s8Name));
            Assert.Equal("SN-4711", Text(info.s8SerialNumber));

            Ok(SendSetChannelNameStringCmd(1, Mode, 3, Fixed("Pressure")));
            // Channel names come back as 15 bytes padded with spaces, so "Pressure" (8 characters)
            // returns with 7 trailing spaces.
            var name = new byte[15];
            Ok(SendGetChannelNameStringCmd(1, Mode, 3, name));
            Assert.Equal("Pressure       ", System.Text.Encoding.ASCII.GetString(name));

            // Years count from 1900, as the restore step at the end of this test shows.
            var set = new SystemCalendar { u8Years = 130, u8Months = 5, u8Days = 6, u8Hours = 7, u8Minutes = 8, u8Seconds = 9 };
            Ok(SendSetDateTime(1, Mode, set));
            var get = new SystemCalendar();
            Ok(SendGetDateTime(1, Mode, ref get));
            Assert.Equal(new byte[] { 130, 5, 6, 7, 8 }, new[] { get.u8Years, get.u8Months, get.u8Days, get.u8Hours, get.u8Minutes });
            // The seconds value may move on by up to two between the set and the get.
            Assert.InRange(get.u8Seconds, 9, 11);
            // This puts the node clock back to host time, so later tests do not see the test date.
            Ok(SendSetDateTime(1, Mode, new SystemCalendar { u8Years = (byte)(System.DateTime.Now.Year - 1900), u8Months = (byte)System.DateTime.Now.Month, u8Days = (byte)System.DateTime.Now.Day, u8Hours = (byte)System.DateTime.Now.Hour, u8Minutes = (byte)System.DateTime.Now.Minute, u8Seconds = (byte)System.DateTime.Now.Second }));
        }

        [Fact]
        public void ChannelConfigurationIsReadBackAndKeepsTheStoredZero()
        {
            var cfg = new ChannelConfiguration_t();
            Ok(SendGetChannelConfigurationCmd(1, 2, Mode, ref cfg));
            // 0xff000000 is the value read when no zero is stored, and RemoveZero at the end
            // brings it back.
            Assert.Equal(0xff000000u, cfg.u32zeroValue);

            Ok(SendSetZeroCmd(1, Mode, 2));
            Ok(SendGetChannelConfigurationCmd(1, 2, Mode, ref cfg));
            uint zero = cfg.u32zeroValue;
            // A stored zero has its top byte clear, which tells it apart from the no-zero value.
            Assert.Equal(0u, zero & 0xff000000);

            cfg.eCfgPreset = ChannelCfgPreset_t.CFG_PT100;
            cfg.u64LowFrequencySamplingPeriod = 250;
            // The set command ignores the zero written here: the preset and sampling period
            // change, but the zero read back is still the one SetZero stored.
            cfg.u32zeroValue = 12;
            Ok(SendSetChannelConfigurationCmd(1, Mode, cfg));
            var back = new ChannelConfiguration_t();
            Ok(SendGetChannelConfigurationCmd(1, 2, Mode, ref back));
            Assert.Equal(ChannelCfgPreset_t.CFG_PT100, back.eCfgPreset);
            Assert.Equal(250UL, back.u64LowFrequencySamplingPeriod);
            Assert.Equal(zero, back.u32zeroValue);

            Ok(SendRemoveZeroCmd(1, Mode, 2));
            Ok(SendGetChannelConfigurationCmd(1, 2, Mode, ref back));
            Assert.Equal(0xff000000u, back.u32zeroValue);
            // The factory reset restores preset, mode and sampling unit, so channel 2 is left as
            // other tests expect.
            Ok(SendResetFactoryConfigurationCmd(1, Mode));
            Ok(SendGetChannelConfigurationCmd(1, 2, Mode, ref back));
            Assert.Equal(ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM, back.eCfgPreset);
            Assert.Equal(ChannelMode_t.CH_MODE_VOLT1, back.eMode);
            Assert.Equal(SamplingUnit_t.SAMPLING_MS, back.eLowFrequencySamplingUnit);
        }

        [Fact]
        public void UserConfigurationsStatusAndUploadFollowTheNodeType()
        {
            // Set and get round-trip the AS4 parameters on node 1 and the TM1 parameters on node 2
            // unchanged.
            var as4 = new NodeUserConfigurationParameters_AS4_t { u8MultifileEnabled = 1, u32MultifilePeriod = 30, eMultifilePeriodUnit = PeriodUnit_t.PERIOD_HOUR, u8TerminationEnabled = 1 };
            Ok(SendSetNodeConfigurationAS4Cmd(1, Mode, as4));
            var as4Back = new NodeUserConfigurationParameters_AS4_t();
            Ok(SendGetNodeConfigurationAS4Cmd(1, Mode, ref as4Back));
            Assert.Equal(as4, as4Back);

            var tm1 = new NodeUserConfigurationParameters_TM1_t { u32UploadPeriod = 15, eUploadPeriodUnit = PeriodUnit_t.PERIOD_MIN, u8SaveDistributedFiles = 1, u8Spare1 = 1 };
            Ok(SendSetNodeConfigurationTM1Cmd(2, Mode, tm1));
            var tm1Back = new NodeUserConfigurationParameters_TM1_t();
            Ok(SendGetNodeConfigurationTM1Cmd(2, Mode, ref tm1Back));
            Assert.Equal(tm1, tm1Back);

            // A command meant for the other node type, and an upload on node 1, get
            // RESP_UNSUPPORTED_COMMAND as the node's answer.
            Assert.Equal(GenericMsgResponseCode.RESP_UNSUPPORTED_COMMAND, SendGetNodeConfigurationTM1Cmd(1, Mode, ref tm1Back).eGenericMsgResponseCode);
            Assert.Equal(GenericMsgResponseCode.RESP_UNSUPPORTED_COMMAND, SendSetNodeConfigurationAS4Cmd(2, Mode, as4).eGenericMsgResponseCode);
            Assert.Equal(GenericMsgResponseCode.RESP_UNSUPPORTED_COMMAND, SendStartUploadCmd(1, Mode).eGenericMsgResponseCode);

            var status = new NodeStatus_TM1_t();
            // Starting and stopping the upload moves node 2 between running and idle, as its TM1
            // status shows.
            Ok(SendStartUploadCmd(2, Mode));
            Ok(SendGetNodeStatusTM1Cmd(2, Mode, ref status));
            Assert.Equal(NodeStatus_t.NODE_STATUS_RUNNING, status.eNodeStatus);
            Ok(SendStopUploadCmd(2, Mode));
            Ok(SendGetNodeStatusTM1Cmd(2, Mode, ref status));
            Assert.Equal(NodeStatus_t.NODE_STATUS_IDLE, status.eNodeStatus);
            var diagnostic = new DiagnosticStruct();
            Ok(SendGetNodeDiagnosticCmd(2, Mode, ref diagnostic));
            // Status and diagnostic report the same battery percentage.
            Assert.Equal(status.u8InternalBatteryPercentage, diagnostic.u8InternalBatteryPercentage);
        }

        [Fact]
        public void AcquisitionStoresAFileWithItsRecords()
        {
            // Reset and erase come first so that this acquisition makes the only file, at index 0.
            Ok(SendResetFactoryConfigurationCmd(1, Mode));
            Ok(SendEraseDataMemoryCmd(1, Mode));
            Ok(SendStartAcquisitionCmd(1, new FileMarkerInfo_t(), Mode));
            var status = new NodeStatus_AS4_t();
            Ok(SendGetNodeStatusAS4Cmd(1, Mode, ref status));
            Assert.Equal(NodeStatus_t.NODE_STATUS_RUNNING, status.eNodeStatus);
            // While an acquisition runs, a second start and an erase are both refused with
            // RESP_ERR_ACQ_RUNNING; a stop while idle gives RESP_ERR_ACQ_IDLE.
            Assert.Equal(GenericMsgResponseCode.RESP_ERR_ACQ_RUNNING, SendStartAcquisitionCmd(1, new FileMarkerInfo_t(), Mode).eGenericMsgResponseCode);
            Assert.Equal(GenericMsgResponseCode.RESP_ERR_ACQ_RUNNING, SendEraseDataMemoryCmd(1, Mode).eGenericMsgResponseCode);
            // Recording lasts about 450 ms, so the sample count is checked loosely, from 4 to 50,
            // to allow for timing.
            Thread.Sleep(450);
            Ok(SendStopAcquisitionCmd(1, Mode));
            Assert.Equal(GenericMsgResponseCode.RESP_ERR_ACQ_IDLE, SendStopAcquisitionCmd(1, Mode).eGenericMsgResponseCode);

            uint files = 0;
            Ok(SendGetFileRecordCountCmd(1, Mode, ref files));
            Assert.Equal(1u, files);
            var info = new FileInfo();
            Ok(SendGetFileRecordInfoCmd(1, 0, Mode, ref info));
            Assert.InRange(info.u64SampleCount, 4UL, 50UL);
            // A default marker reads back with uint.MaxValue as its start node.
            Assert.Equal(uint.MaxValue, info.cFileMarker.u32startNodeID);
            Assert.Equal(1, info.cChannelConfiguration_1.u8IsEnabled);
            var compact = new CompactFileInfo();
            Ok(SendGetFileRecordCompactInfoCmd(1, 0, Mode, ref compact));
            Assert.Equal(info.u64SampleCount, compact.u64SampleCount);
            // The compact info matches the full info on sample count and start time.
            Assert.Equal(info.cStartTimeStamp, compact.cStartTimeStamp);

            var records = new FileContentDataRecordExtended[6];
            // Records cycle through the four channels, so record k holds channel (k mod 4) + 1;
            // six records from index 2 give channels 3, 4, 1, 2, 3, 4.
            Ok(SendGetFileRecordContentCmd(1, 0, 2, 6, Mode, records));
            Assert.Equal(new[] { 3, 4, 1, 2, 3, 4 }, System.Array.ConvertAll(records, r => (int)r.eChannelIndex));
            Assert.All(records, r => Assert.InRange(r.u32SampleValue, 1u, 0xffffffu));
            // With four records per sample, sampleCount * 4 is the first index past the end and
            // gives RESP_DATA_RECORD_NOT_FOUND; file index 1 does not exist and gives
            // RESP_FILE_NOT_FOUND.
            Assert.Equal(GenericMsgResponseCode.RESP_DATA_RECORD_NOT_FOUND, SendGetFileRecordContentCmd(1, 0, info.u64SampleCount * 4, 1, Mode, records).eGenericMsgResponseCode);
            Assert.Equal(GenericMsgResponseCode.RESP_FILE_NOT_FOUND, SendGetFileRecordInfoCmd(1, 1, Mode, ref info).eGenericMsgResponseCode);

            var memory = new MemoryInfo_t();
            Ok(SendGetMemoryStatusCmd(1, Mode, ref memory));
            Assert.Equal(1u, memory.u32UsedFileRecordCount);
            // Total memory splits exactly into used plus free.
            Assert.Equal(memory.u32TotalMemorySize, memory.u32UsedMemory + memory.u32FreeMemory);
            // The erase empties the file list again, leaving node 1 with no files for later tests.
            Ok(SendEraseDataMemoryCmd(1, Mode));
            Ok(SendGetFileRecordCountCmd(1, Mode, ref files));
            Assert.Equal(0u, files);
        }

        [Fact]
        public void ChannelIndexOutsideOneToFourIsAWrongParameter()
        {
            var cfg = new ChannelConfiguration_t();
            // Channel indexes run from 1 to 4; 0 and 5 give RESP_WRONG_PARAM for the get, set,
            // zero and name commands alike.
            Assert.Equal(GenericMsgResponseCode.RESP_WRONG_PARAM, SendGetChannelConfigurationCmd(1, 0, Mode, ref cfg).eGenericMsgResponseCode);
            cfg.eChannelIndex = 5;
            Assert.Equal(GenericMsgResponseCode.RESP_WRONG_PARAM, SendSetChannelConfigurationCmd(1, Mode, cfg).eGenericMsgResponseCode);
            Assert.Equal(GenericMsgResponseCode.RESP_WRONG_PARAM, SendSetZeroCmd(1, Mode, 5).eGenericMsgResponseCode);
            Assert.Equal(GenericMsgResponseCode.RESP_WRONG_PARAM, SendSetChannelNameStringCmd(1, Mode, 0, Fixed("x")).eGenericMsgResponseCode);
        }

        [Fact]
        public void IdentifyNopAndFirmwareUpdate()
        {
            Ok(SendNodeIdentifyCmd(3, Mode));
            Ok(SendNopCmd(3, Mode));
            // Once the legacy firmware update starts, node 3 no longer answers, so the next NOP
            // ends in OP_TIMEOUT with the fault flag set to 1.
            Ok(SendStartLegacyFwUpdate(3, Mode));
            OperationResult_t after = SendNopCmd(3, Mode);
            Assert.Equal(OpComunicationReturnCode.OP_TIMEOUT, after.eComunicationOpReturnCode);
            Assert.Equal(1, after.boOperationFault);
        }
    }
}
