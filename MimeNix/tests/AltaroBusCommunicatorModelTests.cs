/*
 * Drives the shared bus model through its commands against a bus holding nodes 1 and 2, checking
 * each reply with Ok and then the data returned. The tests cover discovery and fixed-width names,
 * last values with the node clock and thresholds, and how the start node of an acquisition is
 * recorded in file markers. All tests share one model, so names, clock, configuration and files
 * written here stay for the tests that run after.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MimeNix.Data;
using MimeNix.Model;
using Xunit;
using static MimeNix.Tests.BusModelFixture;
using static OblaZa.AltaroBusAPI;
using static OblaZa.AltaroBusProtocol;

namespace MimeNix.Tests
{
    [Collection("bus")]
    public class AltaroBusCommunicatorModelTests
    {
        private const LibraryBlockingMode Mode = LibraryBlockingMode.BLOCKING;
        private readonly ICommunicatorModel model;

        public AltaroBusCommunicatorModelTests(BusModelFixture bus)
        {
            model = bus.Model;
        }

        [Fact]
        public unsafe void DiscoveryAndNamesPaddedToFifteenCharacters()
        {
            Assert.True(model.AltaroBusProtocolIsInitialized());
            byte count = 0;
            Ok(model.SendGetSystemNodeCountCmd(Mode, ref count));
            var ids = new uint[count];
            Ok(model.SendGetSystemNodeListCmd(Mode, count, ref ids));
            Assert.Equal(new uint[] { 1, 2 }, ids);

            Ok(model.SendSetChannelNameStringCmd(1, Mode, 1, "Temp"));
            string name = null;
            Ok(model.SendGetChannelNameStringCmd(1, Mode, 1, ref name));
            // Names are fixed at 15 characters: "Temp" comes back with 11 trailing spaces, and a
            // longer name is cut to its first 15 characters.
            Assert.Equal("Temp           ", name);
            Ok(model.SendSetChannelNameStringCmd(1, Mode, 1, "A very long channel name"));
            Ok(model.SendGetChannelNameStringCmd(1, Mode, 1, ref name));
            Assert.Equal("A very long cha", name);

            Ok(model.SendSetNodeNameStringCmd(2, Mode, "Pier"));
            var info = new NodeInfo();
            Ok(model.SendGetNodeInfoCmd(2, Mode, ref info));
            var bytes = new byte[15];
            // s8Name is a fixed byte buffer, so its 15 bytes are copied out one by one before
            // decoding as ASCII.
            for (int i = 0; i < 15; i++) bytes[i] = info.s8Name[i];
            Assert.Equal("Pier           ", Encoding.ASCII.GetString(bytes));
            // The part number is read as a null-terminated string and must select the TM1 node
            // type for node 2.
            Assert.IsType<Tm1NodeData>(NodeDataBase.GetNew(new string((sbyte*)info.s8PartNumber)));
        }

        [Fact]
        public void LastValuesValueTextClockAndThresholds()
        {
            Ok(model.SendResetFactoryConfigurationCmd(1, Mode));
            var values = new uint[4];
            Ok(model.SendGetLastValuesCmd(1, Mode, ref values));
            // Each of the four last values is nonzero and fits in 24 bits.
            Assert.All(values, v => Assert.InRange(v, 1u, 0xffffffu));
            string text = null;
            model.SendGetValueString(1, Mode, 1, values[0], ref text);
            Assert.EndsWith(" [mm]", text);

            Ok(model.SendSetDateTime(1, Mode, new DateTime(2031, 2, 3, 4, 5, 6)));
            var calendar = new SystemCalendar();
            Ok(model.SendGetDateTime(1, Mode, ref calendar));
            // The node keeps the year as an offset from 1900: 2031 reads back as 131.
            Assert.Equal(new byte[] { 131, 2, 3, 4 }, new[] { calendar.u8Years, calendar.u8Months, calendar.u8Days, calendar.u8Hours });
            // Set back to the current time, since later tests compare recorded timestamps with the
            // clock.
            Ok(model.SendSetDateTime(1, Mode, DateTime.Now));

            var cfg = new ChannelConfiguration_t();
            Ok(model.SendGetChannelConfigurationCmd(1, 1, Mode, ref cfg));
            cfg.f32AbsoluteThresholdMax = 12.5f;
            Ok(model.SendSetChannelConfigurationCmd(1, Mode, cfg));
            // The start and stop create a new file holding the 12.5 just written; files is then at
            // least 1, so files - 1 is the newest file.
            Ok(model.SendStartAcquisitionCmd(1, Mode));
            Ok(model.SendStopAcquisitionCmd(1, Mode));
            uint files = 0;
            Ok(model.SendGetFileRecordCountCmd(1, Mode, ref files));
            IList<NewChannelThreshold> thresholds = new List<NewChannelThreshold>();
            model.GetChannelThresholdFromFile(1, files - 1, ref thresholds);
            Assert.Equal(4, thresholds.Count);
            Assert.Equal(12.5f, thresholds[0].F32AbsoluteThresholdMax);
            IList<NewChannelThreshold> missing = new List<NewChannelThreshold>();
            // An index one past the last file gives an empty list.
            model.GetChannelThresholdFromFile(1, files, ref missing);
            Assert.Empty(missing);
        }

        [Fact]
        public void AStartOnEveryNodeIsDistributedAndOnOneNodeIsNot()
        {
            // Node 0 addresses every node; the last argument, 1, is recorded as the start node.
            Ok(model.SendStartAcquisitionCmd(0, Mode, 1));
            Ok(model.SendStopAcquisitionCmd(0, Mode));
            Ok(model.SendStartAcquisitionCmd(2, Mode));
            Ok(model.SendStopAcquisitionCmd(2, Mode));
            uint files = 0;
            Ok(model.SendGetFileRecordCountCmd(2, Mode, ref files));
            var broadcast = new CompactFileInfo();
            // On node 2 the broadcast acquisition is the second newest file, because the
            // single-node one came after it.
            Ok(model.SendGetFileRecordInfoCompactCmd(2, files - 2, Mode, ref broadcast));
            Assert.Equal(1u, broadcast.cFileMarker.u32startNodeID);
            // The marker timestamp is in Unix seconds and must fall within the last minute.
            Assert.InRange(broadcast.cFileMarker.u32rawTimeStamp, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            var single = new CompactFileInfo();
            Ok(model.SendGetFileRecordInfoCompactCmd(2, files - 1, Mode, ref single));
            // An acquisition started on one node records uint.MaxValue as its start node.
            Assert.Equal(uint.MaxValue, single.cFileMarker.u32startNodeID);
        }
    }
}
