/*
 * Every bus call goes through ICommunicatorModel, so the same flow runs on the real bus or on the
 * fake communicator. The node list and each node's channels are read once into a DeviceDataSource.
 * The background poll then updates that source during the acquisition, and the command model reads
 * the first node's files. Init must succeed before any command is sent, and the poll is stopped
 * before the protocol is closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MimeNix.Data;
using MimeNix.Data.Settings;
using MimeNix.Model;
using MimeNix.Model.DataSource;
using Newtonsoft.Json;
using NLog;
using static OblaZa.AltaroBusAPI;
using static OblaZa.AltaroBusProtocol;

namespace MimeNix.Example
{
    /// <summary>
    /// Reads a settings file, opens the bus (or the demo communicator), builds the nodes found on
    /// it, shows their channels, runs the status poll and an acquisition, and downloads a file.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Every command below passes BLOCKING; only the init call passes NON_BLOCKING.
        /// </summary>
        private const LibraryBlockingMode Mode = LibraryBlockingMode.BLOCKING;

        /// <summary>
        /// Node strings are 15-byte fixed fields with trailing NULs and spaces dropped, so
        /// "SN-4711" followed by eight NULs comes back as "SN-4711".
        /// </summary>
        private static unsafe string Text(byte* bytes)
        {
            var buffer = new byte[15];
            for (int i = 0; i < 15; i++) buffer[i] = bytes[i];
            return Encoding.ASCII.GetString(buffer).TrimEnd('\0', ' ');
        }

        private static unsafe NodeDataBase BuildNode(ICommunicatorModel model, uint id)
        {
            var info = new NodeInfo();
            model.SendGetNodeInfoCmd(id, Mode, ref info);
            // The part number decides which NodeDataBase subtype GetNew returns, and the
            // As4NodeData check at the end depends on that choice.
            NodeDataBase node = NodeDataBase.GetNew(Text(info.s8PartNumber));
            node.NodeId = id;
            node.PartNumber = Text(info.s8PartNumber);
            node.Name = Text(info.s8Name);
            node.SerialNumber = Text(info.s8SerialNumber);
            node.HardwareVersion = info.u16HwVer.ToString();
            node.HardwareConfiguration = info.u8HwCfg.ToString();
            // Firmware is shown as major.minor.revision, and the compatibility number is kept
            // separately.
            node.FirmwareVersion = $"{info.cFwVer.u16Major}.{info.cFwVer.u16Minor}.{info.cFwVer.u16Revision}";
            node.FirmwareCompatibility = info.cFwVer.u16Compatibility;
            node.ChannelCount = info.u8ChannelCount;
            return node;
        }

        private static void ShowChannels(ICommunicatorModel model, NodeDataBase node)
        {
            // There is one last value per channel slot, and the loop stops at 4 even if a node
            // reports more channels, so values[channel - 1] stays in range.
            var values = new uint[4];
            model.SendGetLastValuesCmd(node.NodeId, Mode, ref values);
            node.Configurations = new System.Collections.Generic.List<NewChannelConfiguration>();
            for (byte channel = 1; channel <= node.ChannelCount && channel <= 4; channel++)
            {
                var cfg = new ChannelConfiguration_t();
                model.SendGetChannelConfigurationCmd(node.NodeId, channel, Mode, ref cfg);
                NewChannelConfiguration configuration = cfg.GetClass();
                string name = null, value = null;
                model.SendGetChannelNameStringCmd(node.NodeId, Mode, channel, ref name);
                // The model turns the raw last value into display text, and both forms are kept on
                // the configuration.
                model.SendGetValueString(node.NodeId, Mode, channel, values[channel - 1], ref value);
                configuration.ChannelName = name?.TrimEnd('\0', ' ');
                configuration.LastValueRecorded = values[channel - 1];
                configuration.LastValueRecordedHR = value;
                node.Configurations.Add(configuration);
                Console.WriteLine($"    channel {channel} '{configuration.ChannelName}': {configuration.ECfgPreset}, enabled {configuration.U8IsEnabled}, every {configuration.U64LowFrequencySamplingPeriod} {configuration.ELowFrequencySamplingUnit}, raw {values[channel - 1]} = {value}");
            }
        }

        public static int Main(string[] args)
        {
            // Exit codes are 2 for wrong usage, 1 when the protocol cannot be opened, and 0 after
            // a full run.
            if (args.Length != 1)
            {
                Console.WriteLine("usage: Example.exe SETTINGS.json");
                return 2;
            }
            var settings = JsonConvert.DeserializeObject<SoftwareSettingData>(File.ReadAllText(args[0]));
            ICommunicatorModel model = settings.Demo ? (ICommunicatorModel)new FakeCommunicatorModel() : new AltaroBusCommunicatorModel();
            Console.WriteLine($"{(settings.Demo ? "Demo mode" : "Bus")} on {settings.COMPort}");
            short init = model.AltaroBusProtocolInit(settings.COMPort, LibraryBlockingMode.NON_BLOCKING);
            // Any nonzero code from init counts as failure, and nothing further is tried.
            if (init != 0)
            {
                Console.WriteLine($"AltaroBusProtocolInit on {settings.COMPort} failed: {init}");
                return 1;
            }
            AltaroBusVersion version = model.GetOblaZa_net_Version();
            Console.WriteLine($"OblaZa.net {version.u32Major}.{version.u32Minor}.{version.u32Build}.{version.u32Revision}");

            byte count = 0;
            model.SendGetSystemNodeCountCmd(Mode, ref count);
            // The count sizes the array that the list call fills.
            var ids = new uint[count];
            model.SendGetSystemNodeListCmd(Mode, count, ref ids);
            var source = new DeviceDataSource();
            foreach (uint id in ids)
            {
                NodeDataBase node = BuildNode(model, id);
                source.NodeList.Add(node);
                Console.WriteLine($"Node {node.NodeId}: {node.PartNumber} ({node.GetType().Name}) '{node.Name}', serial {node.SerialNumber}, firmware {node.FirmwareVersion}, {node.ChannelCount} channels");
                ShowChannels(model, node);
            }

            // The poll is started before the acquisition, so node status can change under it, and
            // the final printout shows whatever the poll stored last.
            var poll = new BackgroudCommunicatorModel(model, source, LogManager.GetCurrentClassLogger());
            poll.Start();
            Console.WriteLine("Acquisition on every node for 1.5 s");
            // Node 0 is used here, matching the console message about acquisition on every node;
            // the last argument is the first node id, or 0 when no node was found.
            model.SendStartAcquisitionCmd(0, Mode, ids.FirstOrDefault());
            Thread.Sleep(1500);
            model.SendStopAcquisitionCmd(0, Mode);

            var commands = new NewDeviceCommandsModel(model);
            NodeDataBase first = source.NodeList.FirstOrDefault();
            if (first != null)
            {
                // GetFilesCount stores the count on the node, and the file info is then fetched
                // for that many files.
                commands.GetFilesCount(first);
                first.FilesInfo = commands.GetFilesInfo(first.NodeId, first.FilesCount);
                Console.WriteLine($"Node {first.NodeId} holds {first.FilesCount} files");
                foreach (NewFileData file in first.FilesInfo)
                {
                    Console.WriteLine($"    file {file.FileIndex}: {file.StartTimeStamp:yyyy-MM-dd HH:mm:ss} to {file.StopTimeStamp:HH:mm:ss}, {file.U64SampleCount} samples, distributed {file.DistribuitedFile}, channel 1 absolute threshold max {file.Threshold[0].F32AbsoluteThresholdMax}");
                }
                NewFileData download = first.FilesInfo.FirstOrDefault();
                if (download != null)
                {
                    string path = Path.Combine(Path.GetTempPath(), $"altaro-node{first.NodeId}-file{download.FileIndex}.csv");
                    // The old CSV is removed first, so a FileNotFoundException after the download
                    // means this run exported nothing rather than finding an earlier file.
                    File.Delete(path);
                    try
                    {
                        commands.DownloadFile(first, download.FileIndex, path, download.DistribuitedFile);
                        Console.WriteLine($"Downloaded file {download.FileIndex} to {path}: {string.Join(";", download.CsvHeader)}, {download.Csv.Count} rows");
                    }
                    catch (FileNotFoundException)
                    {
                        Console.WriteLine($"Download of file {download.FileIndex}: the bus library exported nothing to {path}");
                    }
                }
            }

            // One more pass of the poll, after the acquisition has stopped.
            Thread.Sleep(1200);
            foreach (NodeDataBase node in source.NodeList)
            {
                // Memory counts are printed only for AS4 nodes.
                string memory = node is As4NodeData ? $", {node.StatusInfo.CMemoryInfo.U32UsedFileRecordCount} files in memory" : "";
                Console.WriteLine($"Polled status of node {node.NodeId}: {node.StatusInfo.ENodeStatus}, battery {node.StatusInfo.U8InternalBatteryPercentage}%{memory}");
            }
            // The poll is stopped before the protocol on its port is closed.
            poll.Stop();
            model.AltaroBusProtocolStop(settings.COMPort);
            return 0;
        }
    }
}
