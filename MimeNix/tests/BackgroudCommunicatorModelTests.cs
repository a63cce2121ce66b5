/*
 * Runs the background poll over a DeviceDataSource and checks that it copies each node's status
 * into the node objects, once on the bus model and once on the demo communicator. Start launches
 * the polling and Stop, called in finally, ends it even when an assertion fails; WaitFor gives the
 * poll about four seconds to catch up.
 */
using System;
using System.Threading;
using MimeNix.Data;
using MimeNix.Model;
using MimeNix.Model.DataSource;
using NLog;
using Xunit;
using static MimeNix.Tests.BusModelFixture;
using static OblaZa.AltaroBusAPI;
using static OblaZa.AltaroBusProtocol;

namespace MimeNix.Tests
{
    [Collection("bus")]
    public class BackgroudCommunicatorModelTests
    {
        private readonly BusModelFixture bus;

        public BackgroudCommunicatorModelTests(BusModelFixture bus)
        {
            this.bus = bus;
        }

        private static NodeDataBase Node(string type, uint id)
        {
            NodeDataBase node = NodeDataBase.GetNew(type);
            node.NodeId = id;
            return node;
        }

        /// <summary>
        /// Checks the condition up to 40 times, 100 ms apart, then asserts it once more so a
        /// timeout fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 40 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void PollCopiesTheBusStatusAndStopsOnStop()
        {
            var source = new DeviceDataSource();
            // Node 42 is not on the bus; its status is set to IDLE first so the poll must visibly
            // overwrite it.
            NodeDataBase as4 = Node("ALTARO AS4", 1), tm1 = Node("ALTARO TM1", 2), gone = Node("ALTARO AS4", 42);
            gone.StatusInfo.ENodeStatus = NodeStatus_t.NODE_STATUS_IDLE;
            source.NodeList.Add(as4);
            source.NodeList.Add(tm1);
            source.NodeList.Add(gone);
            var poll = new BackgroudCommunicatorModel(bus.Model, source, LogManager.CreateNullLogger());

            // Started before the poll so that node 1 reports RUNNING.
            Ok(bus.Model.SendStartAcquisitionCmd(1, LibraryBlockingMode.BLOCKING));
            poll.Start();
            try
            {
                WaitFor(() => as4.StatusInfo.ENodeStatus == NodeStatus_t.NODE_STATUS_RUNNING && tm1.StatusInfo.ENodeStatus == NodeStatus_t.NODE_STATUS_IDLE);
                // 8 * 1024 * 1024 = 8388608 bytes of total memory on the AS4.
                Assert.Equal(8u * 1024 * 1024, as4.StatusInfo.CMemoryInfo.U32TotalMemorySize);
                Assert.NotEqual(0, tm1.StatusInfo.U8InternalBatteryPercentage);
                // A node that does not answer is set to UNDEFINED rather than keeping its last
                // status.
                Assert.Equal(NodeStatus_t.NODE_STATUS_UNDEFINED, gone.StatusInfo.ENodeStatus);
                Ok(bus.Model.SendStopAcquisitionCmd(1, LibraryBlockingMode.BLOCKING));
                WaitFor(() => as4.StatusInfo.ENodeStatus == NodeStatus_t.NODE_STATUS_IDLE);
                Assert.NotEqual(0u, as4.StatusInfo.CMemoryInfo.U32UsedFileRecordCount);
            }
            finally
            {
                poll.Stop();
            }
            // After Stop the battery value written here must survive 1.3 seconds, showing that
            // nothing still writes the node.
            as4.StatusInfo.U8InternalBatteryPercentage = 7;
            Thread.Sleep(1300);
            Assert.Equal(7, as4.StatusInfo.U8InternalBatteryPercentage);
        }

        [Fact]
        public void PollRunsOnTheDemoCommunicator()
        {
            var source = new DeviceDataSource();
            NodeDataBase as4 = Node("ALTARO AS4", 1), tm1 = Node("ALTARO TM1", 3);
            source.NodeList.Add(as4);
            source.NodeList.Add(tm1);
            var poll = new BackgroudCommunicatorModel(new FakeCommunicatorModel(), source, LogManager.CreateNullLogger());
            poll.Start();
            try
            {
                // On the demo communicator node 3 is a TM1 reporting 100 % battery.
                WaitFor(() => as4.StatusInfo.ENodeStatus == NodeStatus_t.NODE_STATUS_IDLE && tm1.StatusInfo.U8InternalBatteryPercentage == 100);
                Assert.Equal(1024u, as4.StatusInfo.CMemoryInfo.U32TotalMemorySize);
            }
            finally
            {
                poll.Stop();
            }
        }
    }
}
