/*
 * Tests NewDeviceCommandsModel: GetFilesCount writes the count into the node, GetFilesInfo lists
 * one entry per file, and DownloadFile fills the entry's CSV data and writes it to a path. The
 * first two tests run on the shared bus model, the last on the demo communicator.
 */
using System.IO;
using System.Linq;
using MimeNix.Data;
using MimeNix.Model;
using Xunit;
using static MimeNix.Tests.BusModelFixture;
using static OblaZa.AltaroBusProtocol;

namespace MimeNix.Tests
{
    [Collection("bus")]
    public class NewDeviceCommandsModelTests
    {
        private readonly BusModelFixture bus;

        public NewDeviceCommandsModelTests(BusModelFixture bus)
        {
            this.bus = bus;
        }

        [Fact]
        public void ListsAndDownloadsADistributedFile()
        {
            Ok(bus.Model.SendResetFactoryConfigurationCmd(1, LibraryBlockingMode.BLOCKING));
            // Node 0 starts every node with node 1 as start node; 350 ms of recording gives a
            // distributed file of a few samples.
            Ok(bus.Model.SendStartAcquisitionCmd(0, LibraryBlockingMode.BLOCKING, 1));
            System.Threading.Thread.Sleep(350);
            Ok(bus.Model.SendStopAcquisitionCmd(0, LibraryBlockingMode.BLOCKING));

            var commands = new NewDeviceCommandsModel(bus.Model);
            NodeDataBase node = NodeDataBase.GetNew("ALTARO AS4");
            node.NodeId = 1;
            commands.GetFilesCount(node);
            Assert.NotEqual(0u, node.FilesCount);
            // The list is stored in the node, where DownloadFile looks the file up.
            node.FilesInfo = commands.GetFilesInfo(node.NodeId, node.FilesCount);
            Assert.Equal((int)node.FilesCount, node.FilesInfo.Count);
            NewFileData file = node.FilesInfo.Last();
            Assert.True(file.DistribuitedFile);
            Assert.InRange(file.U64SampleCount, 3UL, 50UL);
            // The timestamp must fall in the current year, so the node clock has to be near today.
            Assert.Equal(System.DateTime.Now.Year, file.StartTimeStamp.Year);
            Assert.Equal(4, file.Threshold.Count);

            string path = Path.Combine(Path.GetTempPath(), "download-" + System.Guid.NewGuid() + ".csv");
            commands.DownloadFile(node, file.FileIndex, path, file.DistribuitedFile);
            // For a distributed file the header holds DateTime, node 1's four channels, then the
            // other node's channels.
            Assert.Equal(new[] { "DateTime", "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Node 2 Channel 1" }, file.CsvHeader.Take(6));
            Assert.Equal((int)file.U64SampleCount, file.Csv.Count);
            // Each row carries one value per header column after DateTime.
            Assert.All(file.Csv, row => Assert.Equal(file.CsvHeader.Count - 1, row.Ch.Count));
            // The written file uses ';' separators, and its second line is the first data row.
            Assert.Equal(file.Csv[0].Ch[0], File.ReadAllLines(path)[1].Split(';')[1]);
        }

        [Fact]
        public void AnUnlistedFileIsNotDownloadedAndFileNotFoundEndsTheListing()
        {
            var commands = new NewDeviceCommandsModel(bus.Model);
            NodeDataBase node = NodeDataBase.GetNew("ALTARO TM1");
            node.NodeId = 2;
            commands.GetFilesCount(node);
            // Asking for three files past the count still yields FilesCount entries, as
            // file-not-found ends the listing.
            Assert.Equal((int)node.FilesCount, commands.GetFilesInfo(2, node.FilesCount + 3).Count);

            string path = Path.Combine(Path.GetTempPath(), "unlisted-" + System.Guid.NewGuid() + ".csv");
            // This node's FilesInfo was never filled, so index 0 is unlisted and nothing is
            // written.
            commands.DownloadFile(node, 0, path, false);
            Assert.False(File.Exists(path));

            var unreachable = new As4NodeData { NodeId = 42, FilesCount = 5 };
            commands.GetFilesCount(unreachable);
            // A node that does not answer keeps its previous FilesCount.
            Assert.Equal(5u, unreachable.FilesCount);
        }

        [Fact]
        public void ListsTheDemoFiles()
        {
            var commands = new NewDeviceCommandsModel(new FakeCommunicatorModel());
            NodeDataBase node = NodeDataBase.GetNew("ALTARO AS4");
            node.NodeId = 1;
            commands.GetFilesCount(node);
            Assert.Equal(3u, node.FilesCount);
            var files = commands.GetFilesInfo(node.NodeId, node.FilesCount);
            Assert.Equal(new uint[] { 0, 1, 2 }, files.Select(f => f.FileIndex));
            Assert.All(files, f => Assert.Equal(new System.DateTime(2019, 5, 17, 7, 0, 0), f.StartTimeStamp));
            Assert.Equal(100f, files[0].Threshold[0].F32AbsoluteThresholdMax);
        }
    }
}
