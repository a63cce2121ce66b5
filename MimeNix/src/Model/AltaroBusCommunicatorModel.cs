using OblaZa;
using ObmeZo;
using MimeNix.Data;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;

namespace MimeNix.Model
{
    /// <summary>
    /// Proxy class to the OblaZa5501.dll class. It applies a mutex on calls.
    /// </summary>
    public class AltaroBusCommunicatorModel : ICommunicatorModel
    {
        /// <summary>
        /// A single mutex serialises every call into the bus library. Replacing it through Sync
        /// while calls are in flight lets two threads hold different locks at the same time.
        /// </summary>
        private object sync = new object();

        /// <summary>
        /// The object used as mutex. It can be used for locking other resources of the object as wnoding access to the logger.
        /// </summary>
        public object Sync { get => sync; set => sync = value; }

        /// <summary>
        /// Returns the list of COM ports available on the system.
        /// </summary>
        /// <returns>The list of COM ports available on the system.</returns>
        public string[] GetConnectionsList()
        {
            // Enumerating ports does not touch the bus library, so it is not locked.
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Returns the version of the library OblaZa5510.dll.
        /// </summary>
        /// <returns>The version of the library OblaZa5510.dll.</returns>
        public OblaZa.AltaroBusAPI.AltaroBusVersion GetOblaZa_net_Version()
        {
            lock (Sync)
            {
                // Even version queries take the lock, so that no call reaches the library
                // concurrently.
                return OblaZa.AltaroBusAPI.GetOblaZa_net_Version();
            }
        }

        /// <summary>
        /// Returns the version of the library OblaZa5501.dll. Not used anymore.
        /// </summary>
        /// <returns>The version of the library OblaZa5501.dll.</returns>
        public OblaZa.AltaroBusAPI.AltaroBusVersion GetOblaZa_x86_Version()
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.GetOblaZa_x86_Version();
            }
        }

        /// <summary>
        /// Get the device measure unit depending on the preset.
        /// </summary>
        /// <param name="preset">The preset.</param>
        /// <returns>The device measure unit.</returns>
        public string GetUnitForSelectedPreset(byte preset)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.GetUnitForSelectedPreset(preset);
            }
        }

        /// <summary>
        /// Initialize the communication.
        /// </summary>
        /// <param name="strCOMport">The COM port to use.</param>
        /// <param name="blockingMode">The communication blocking mode.</param>
        /// <returns>0 (success) or 1(failure).</returns>
        public short AltaroBusProtocolInit(string strCOMport, AltaroBusProtocol.LibraryBlockingMode blockingMode)
        {
            lock (Sync)
            {
                return AltaroBusProtocol.AltaroBusProtocolInit(strCOMport, blockingMode);
            }
        }

        /// <summary>
        /// Returns the initialization status of the communication.
        /// </summary>
        /// <returns>The initialization status of the communication.</returns>
        public bool AltaroBusProtocolIsInitialized()
        {
            lock (Sync)
            {
                return AltaroBusProtocol.AltaroBusProtocolIsInitialized();
            }
        }

        /// <summary>
        /// Run the communication.
        /// </summary>
        public void AltaroBusProtocolRun()
        {
            lock (Sync)
            {
                AltaroBusProtocol.AltaroBusProtocolRun();
            }
        }

        /// <summary>
        /// Stop the communication.
        /// </summary>
        /// <param name="strCOMport">The COM port in use.</param>
        /// <returns>0 (success) or 1(failure).</returns>
        public short AltaroBusProtocolStop(string strCOMport)
        {
            lock (Sync)
            {
                return AltaroBusProtocol.AltaroBusProtocolStop(strCOMport);
            }
        }

        /// <summary>
        /// The command has to be sent if one or more channels current acquisition data
        /// shall be erased. This operation deletes the contents of all data memory segments.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <returns>The opeation result.</returns>
        public AltaroBusAPI.OperationResult_t SendEraseDataMemoryCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendEraseDataMemoryCmd(u32NodeIndex, blokingMode);
            }
        }

        /// <summary>
        /// This command has to be sent to read back the channel configuration from the specified node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="u8ChannelIndex">The channel index #.</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="ChannelCfg">The channel configuration to read back.</param>
        /// <returns>The opeation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetChannelConfigurationCmd(uint u32NodeIndex, byte u8ChannelIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref AltaroBusAPI.ChannelConfiguration_t ChannelCfg)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetChannelConfigurationCmd(u32NodeIndex, u8ChannelIndex, eBlockingMode, ref ChannelCfg);
            }
        }

        /// <summary>
        /// Read back the current node RTC date and time.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="requestedSystemCalendar">The requested date and time;</param>
        /// <returns>The opeation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetDateTime(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref AltaroBusAPI.SystemCalendar requestedSystemCalendar)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetDateTime(u32NodeIndex, eBlockingMode, ref requestedSystemCalendar);
            }
        }

        /// <summary>
        /// This command has to be sent to read contents of previously acquired and stored files. Each files contains of an array of measurement values ordered by time. 
        /// The first sample is the oldest value. The file layout is organized in different data structures contained in different memory segments.
        /// The values of each recorded channel are stored within measurement data sets (one for each time step). 
        /// This command allows to access the contents of these data sets.Therefore in the command parameter structure
        /// the file data set index management parameter must be set to 0x4B. This is to select record contents data access.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="u32RequestedFileIndex">The requested file index.</param>
        /// <param name="ContentRecordStartIndex">The record starting index.</param>
        /// <param name="ContentRecordReadCount">The numbers of records to read.</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="fileContentRecord">The extended filecontent records read back. 
        /// The memmber u32SegmentDataSetIndex has to be interpreted according to the file status:
        /// In case the file is closed, the member u32SegmentDataSetIndex contains the dataset index.
        /// In case the file is not closed yet (open), then the member u32SegmentDataSetIndex contains the physical data start adress of the dataset.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetFileRecordContentCmd(uint u32NodeIndex, uint u32RequestedFileIndex, ulong ContentRecordStartIndex, byte ContentRecordReadCount, AltaroBusProtocol.LibraryBlockingMode blokingMode, [Out] AltaroBusAPI.FileContentDataRecordExtended[] fileContentRecord)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetFileRecordContentCmd(u32NodeIndex, u32RequestedFileIndex, ContentRecordStartIndex, ContentRecordReadCount, blokingMode, fileContentRecord);
            }
        }

        /// <summary>
        /// This command has to be sent to read back the number of needed data sets necessary to read the complete file content. The requested file index can be obtained by 
        /// sending the File Info Command (list of files which are existing within data memory).
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="u32FileRecordCount">The file's record count.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetFileRecordCountCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, ref uint u32FileRecordCount)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetFileRecordCountCmd(u32NodeIndex, blokingMode, ref u32FileRecordCount);
            }
        }

        /// <summary>
        /// This command has to be sent to read back the file informations of the specified file index.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="u32RequestedFileIndex">The requested file index.</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="fileInfo">The file's informations.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetFileRecordInfoCmd(uint u32NodeIndex, uint u32RequestedFileIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, ref AltaroBusAPI.FileInfo fileInfo)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetFileRecordInfoCmd(u32NodeIndex, u32RequestedFileIndex, blokingMode, ref fileInfo);
            }
        }

        /// <summary>
        /// This command has to be sent to read back the file info of a specified file.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="u32RequestedFileIndex">The requested file index.</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="compactFileInfo">The requested file info.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetFileRecordInfoCompactCmd(uint u32NodeIndex, uint u32RequestedFileIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, ref AltaroBusAPI.CompactFileInfo compactFileInfo)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetFileRecordCompactInfoCmd(u32NodeIndex, u32RequestedFileIndex, blokingMode, ref compactFileInfo);
            }
        }

        /// <summary>
        /// The command has to be sent to read back a specific memory utilisation
        /// information from the measurement node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="pcMemoryInfo_t">The information read back about the nodes memory.</param>
        public AltaroBusAPI.OperationResult_t SendGetMemoryStatusCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref AltaroBusAPI.MemoryInfo_t pcMemoryInfo_t)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetMemoryStatusCmd(u32NodeIndex, eBlockingMode, ref pcMemoryInfo_t);
            }
        }

        /// <summary>
        /// The command has to be sent to read back a specific node diagnostic
        /// information from the measurement node. This command is only available with TM3 and AS4 measurement nodes.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="pcDiagnosticStruct">The informations about the measurement nodes diagnostic.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetNodeDiagnosticCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, ref AltaroBusAPI.DiagnosticStruct pcDiagnosticStruct)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetNodeDiagnosticCmd(u32NodeIndex, blokingMode, ref pcDiagnosticStruct);
            }
        }

        /// <summary>
        /// The command reads back the informations about the node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="nodeInfo">The read back informations about the node.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetNodeInfoCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, ref AltaroBusAPI.NodeInfo nodeInfo)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetNodeInfoCmd(u32NodeIndex, blokingMode, ref nodeInfo);
            }
        }

        /// <summary>
        /// This command has to be sent to obtain a status information from the specified node (AS4 node).
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="pcNodeStatusInfo">The requested node status.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetNodeStatusCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref AltaroBusAPI.NodeStatus_AS4_t pcNodeStatusInfo)
        {
            lock (Sync)
            {
                // This sends the AS4 status command, the same as SendGetNodeStatusAS4Cmd.
                return OblaZa.AltaroBusAPI.SendGetNodeStatusAS4Cmd(u32NodeIndex, eBlockingMode, ref pcNodeStatusInfo);
            }
        }

        /// <summary>
        /// This command has to be sent to obtain a status information from the specified node (AS4 node).
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="pcNodeStatusInfo">The requested node status.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetNodeStatusAS4Cmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref AltaroBusAPI.NodeStatus_AS4_t pcNodeStatusInfo)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetNodeStatusAS4Cmd(u32NodeIndex, eBlockingMode, ref pcNodeStatusInfo);
            }
        }

        /// <summary>
        /// This command has to be sent to obtain a status information from the specified node (TM1 node).
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="pcNodeStatusInfo">The requested node status.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetNodeStatusTM1Cmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref AltaroBusAPI.NodeStatus_TM1_t pcNodeStatusInfo)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetNodeStatusTM1Cmd(u32NodeIndex, eBlockingMode, ref pcNodeStatusInfo);
            }
        }

        /// <summary>
        /// NOP command.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendNopCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendNopCmd(u32NodeIndex, blokingMode);
            }
        }

        /// <summary>
        /// The command can be used to restart the measurement node in a special mode. The mode is used to invoke the factory configuration in case of any configuration error. 
        /// After restart the measurement node is waiting for further commands in a special mode, hence data acquisition is not available, additionally restore factory 
        /// configuration is invoked. The command can be obtained alternatively by sending software protocol command or multiple red LEDs hardware reset sequences.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendResetFactoryConfigurationCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendResetFactoryConfigurationCmd(u32NodeIndex, blokingMode);
            }
        }

        /// <summary>
        /// This command has to be sent to set up a channel configuration of the specified node. 
        /// If the specified node index is the broadcast Node # #0x00, then the command will be sent to all existing nodes.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="cChannelCfg">The channel configuration to set up.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendSetChannelConfigurationCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, AltaroBusAPI.ChannelConfiguration_t cChannelCfg)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendSetChannelConfigurationCmd(u32NodeIndex, eBlockingMode, cChannelCfg);
            }
        }

        /// <summary>
        /// This command has to be sent to set the node RTC clock.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="dateTime">The date and time to set up.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendSetDateTime(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, DateTime dateTime)
        {
            // The calendar is built outside the lock. Milliseconds are always sent as zero, and
            // the year is sent as an offset from 1900. Example: 2023 is sent as 123. The byte cast
            // wraps years from 2156 onward. The weekday uses the DayOfWeek numbering, with Sunday
            // as 0.
            var systemCalendar = new AltaroBusAPI.SystemCalendar
            {
                u16Milliseconds = 0,
                u8Seconds = (byte)dateTime.Second,
                u8Minutes = (byte)dateTime.Minute,
                u8Hours = (byte)dateTime.Hour,
                u8Days = (byte)dateTime.Day,
                u8Weekday = (byte)dateTime.DayOfWeek,
                u8Months = (byte)dateTime.Month,
                u8Years = (byte)(dateTime.Year - 1900)
            };
            // The lock is taken only around the library call.
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendSetDateTime(u32NodeIndex, eBlockingMode, systemCalendar);
            }
        }

        /// <summary>
        /// The command has to be sent to start data acquisition of the measurement node.
        /// Depending on node will be select the recording mode and start the acquisition.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="globalNodeStart">The global node from that the acquisition has been launched.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendStartAcquisitionCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, uint globalNodeStart = 0)
        {
            AltaroBusAPI.FileMarkerInfo_t startInfo;
            if (u32NodeIndex == 0)
            {
                // Acquisition started on node index 0 carries a start marker with the current UTC
                // time in whole seconds since the Unix epoch and the id of the node that launched
                // it. Example: 2024-01-01 00:00:00 UTC gives 1704067200. The cast to uint
                // truncates fractional seconds.
                DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime end = DateTime.Now;
                DateTime currentTime = end.ToUniversalTime();
                TimeSpan diff = currentTime - start;
                startInfo.u32rawTimeStamp = (uint)diff.TotalSeconds;
                startInfo.u32startNodeID = globalNodeStart;
            }
            else
            {
                // A start on a single node index sends a marker with zero timestamp and zero start
                // node id.
                startInfo.u32rawTimeStamp = 0;
                startInfo.u32startNodeID = 0;
            }
            // Every field of the marker struct is assigned before use, because C# requires a local
            // struct to be definitely assigned before it is passed by value.
            startInfo.u32multifileCounter = 0;
            startInfo.u8Spare0 = 0;
            startInfo.u8Spare1 = 0;
            startInfo.u8Spare2 = 0;
            // The marker is built outside the lock so that only the library call itself holds the
            // mutex.
            lock (Sync)
            {  
                return OblaZa.AltaroBusAPI.SendStartAcquisitionCmd(u32NodeIndex, startInfo, blokingMode);
            }
        }

        /// <summary>
        /// This command should be sent in case a new legacy firmware image shall be uploaded to the node. Typical use case is, if the node is in IAP mode, must upgrade to ACLAP firmware.
        /// This command will only work, if the ACLAP firmware is compatible to FW 1.6.4 (this is definetly the case for ACLAP 1.0.0.2 firmware!).The command must not be used if 
        /// ACLAP1.0.0.2 firmware is on the node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        public AltaroBusAPI.OperationResult_t SendStartLegacyFwUpdate(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendStartLegacyFwUpdate(u32NodeIndex, eBlockingMode);
            }
        }

        /// <summary>
        /// The command has to be sent to stop data acquisition of the measurement node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        public AltaroBusAPI.OperationResult_t SendStopAcquisitionCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendStopAcquisitionCmd(u32NodeIndex, blokingMode);
            }
        }

        /// <summary>
        /// This command has to be sent to read back the names of each configured sensor channel from the specified node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="channelIndex">The channel index.</param>
        /// <param name="channelName">The channel name</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetChannelNameStringCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, byte channelIndex, ref string channelName)
        {
            // The out string is cleared first, so the caller gets a defined value even if decoding
            // is never reached.
            channelName = "";
            // The library fills this buffer, so it must hold 15 bytes, the same length that names
            // are padded to when they are set.
            byte[] bytes = new byte[15];
            AltaroBusAPI.OperationResult_t retVal;
            lock (Sync)
            {
                retVal = OblaZa.AltaroBusAPI.SendGetChannelNameStringCmd(u32NodeIndex, blokingMode, channelIndex, bytes);
            }
            // The whole 15-byte buffer is decoded, including any padding or trailing zero bytes,
            // and it is decoded whatever the operation result was. Non-ASCII bytes become '?'.
            channelName = Encoding.ASCII.GetString(bytes);
            return retVal;
        }

        /// <summary>
        /// This command has to be sent to set the names of each configured sensor channel of the specified node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="channelIndex">The channel index.</param>
        /// <param name="channelName">The channel name</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendSetChannelNameStringCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, byte channelIndex, string channelName)
        {
            // Names are always sent as exactly 15 characters. Longer names are cut and shorter
            // ones are padded with spaces. Example: "Temp" becomes "Temp" followed by 11 spaces.
            string normalizedChannelName = NormalizeStringLength(channelName, 15);
            // ASCII encoding gives one byte per character, so the array stays 15 bytes long.
            // Non-ASCII characters are sent as '?'.
            byte[] bytes = Encoding.ASCII.GetBytes(normalizedChannelName);
            AltaroBusAPI.OperationResult_t retVal;
            lock (Sync)
            {
                retVal = OblaZa.AltaroBusAPI.SendSetChannelNameStringCmd(u32NodeIndex, blokingMode, channelIndex, bytes);
            }
            // channelName is a by-value parameter, so this assignment never reaches the caller.
            channelName = Encoding.ASCII.GetString(bytes);
            return retVal;
        }

        /// <summary>
        /// The command has to be sent to update the current node name.The new node name will be stored into the node flash, hence if the 
        /// node is reseted the new node name will be available.An additional node reset is not necessary.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        /// <param name="nodeName">The new node name.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendSetNodeNameStringCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode, string nodeName)
        {
            // Node names use the same fixed 15-character padding and truncation as channel names.
            string normalizedNodeName = NormalizeStringLength(nodeName, 15);
            byte[] bytes = Encoding.ASCII.GetBytes(normalizedNodeName);
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendSetNodeNameStringCmd(u32NodeIndex, blokingMode, bytes);
            }
        }

        /// <summary>
        /// Set feature bit ENABLE_THERMOCOUPLE_COLD_JUNCTION_COMPENSATION for “Core” node type
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="cNodeCfg">The parameters to set up.</param>
        public AltaroBusAPI.OperationResult_t SendSetNodeConfigurationAS4Cmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, AltaroBusAPI.NodeUserConfigurationParameters_AS4_t cNodeCfg)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendSetNodeConfigurationAS4Cmd(u32NodeIndex, eBlockingMode, cNodeCfg);
            }
        }

        /// <summary>
        /// Reads back the nodes feature bit which were set up to enable ENABLE_THERMOCOUPLE_COLD_JUNCTION_COMPENSATION for “Core” node type
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="cNodeCfg">The parameters to read back.</param>
        public AltaroBusAPI.OperationResult_t SendGetNodeConfigurationAS4Cmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref AltaroBusAPI.NodeUserConfigurationParameters_AS4_t cNodeCfg)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetNodeConfigurationAS4Cmd(u32NodeIndex, eBlockingMode, ref cNodeCfg);
            }
        }

        /// <summary>
        /// Set user configuration parameters for TM1 node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="cNodeCfg">The parameters to set up.</param>
        public AltaroBusAPI.OperationResult_t SendSetNodeConfigurationTM1Cmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, AltaroBusAPI.NodeUserConfigurationParameters_TM1_t cNodeCfg)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendSetNodeConfigurationTM1Cmd(u32NodeIndex, eBlockingMode, cNodeCfg);
            }
        }

        /// <summary>
        /// Reads back user configuration parameters for TM1 node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="cNodeCfg">The parameters to read back.</param>
        public AltaroBusAPI.OperationResult_t SendGetNodeConfigurationTM1Cmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref AltaroBusAPI.NodeUserConfigurationParameters_TM1_t cNodeCfg)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendGetNodeConfigurationTM1Cmd(u32NodeIndex, eBlockingMode, ref cNodeCfg);
            }
        }

        /// <summary>
        /// The command has to be sent to set zero one sensor channel of the requested node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="u8ChannelIndex">The channel index.</param>
        public AltaroBusAPI.OperationResult_t SendSetZeroCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, byte u8ChannelIndex)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendSetZeroCmd(u32NodeIndex, eBlockingMode, u8ChannelIndex);
            }
        }

        /// <summary>
        /// The command has to be sent to remove zero one sensor channel of the requested node
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="u8ChannelIndex">The channel index.</param>
        public AltaroBusAPI.OperationResult_t SendRemoveZeroCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, byte u8ChannelIndex)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendRemoveZeroCmd(u32NodeIndex, eBlockingMode, u8ChannelIndex);
            }
        }

        /// <summary>
        /// The command has to be called to get the current background measurement values from the measurement node. The background measurement values are all values 
        /// acquired since the node was in mode recording-progress. The values are stored in the node‘s RAM as long as the node can not enter sleep mode.The values 
        /// are not stored into the node flash memory. After sleep mode of the node, the background values are lost. The background data set contains a time stamp and 
        /// the measurement values for each acquired channel.The measurement values are not available in a value format but simply rawdata contents.
        /// The raw values can be converted into hexadecimal values by performing the decompose line data routine from ObmeZo.If the node is in mode recording plus, 
        /// then with each new measurement value set the node checks if the next measurement value is above or below the given threshold. As long the threshold 
        /// is not reached the node stores the new data into the background memory. If the threshold is reached an alarm file is created. Each new measurement value 
        /// set bypasses background memory and is written into an alarm file.Additional each measurement value set is required to be above or below the alarm release threshold. 
        /// If the alarm release threshold is reached the alarm file will be closed.
        /// If the alarm release threshold has been reached, the background memory can be used for new values again. If the alarm release threshold is not given, 
        /// the alarm file will be kept alive until a stop acquisition command reaches the node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="u32LastBackgroundRecord">The background measurement values.</param>
        public AltaroBusAPI.OperationResult_t SendGetLastValuesCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref uint[] u32LastBackgroundRecord)
        {
            AltaroBusAPI.OperationResult_t retVal;
            // A fresh array of the caller's length is handed to the library, so the caller's array
            // must not be null, and its length sets how many values can be returned.
            var outLastBackgroundRecord = new uint[u32LastBackgroundRecord.Length];
            lock (Sync)
            {
                retVal = OblaZa.AltaroBusAPI.SendGetLastValuesCmd(u32NodeIndex, eBlockingMode, outLastBackgroundRecord);
                // The caller's reference is replaced by the new array inside the lock, so the
                // caller sees the filled array even when the operation failed.
                u32LastBackgroundRecord = outLastBackgroundRecord;
            }
            return retVal;
        }

        /// <summary>
        /// Read back the channel value formatted by node.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="u8channelindex">The channel index.</param>
        /// <param name="u32LastBackgroundRecord">The channel value.</param>
        /// <param name="LastBackgroundRecord">The requested LastBackgroundRecord.</param>
        public void SendGetValueString(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode, byte u8channelindex, uint u32LastBackgroundRecord, ref string LastBackgroundRecord)
        {
            lock (Sync)
            {
                // The value is formatted by the utility under the same lock as the bus calls.
                LastBackgroundRecord = FileUtility.GetChannelValueString(u32NodeIndex, u8channelindex, u32LastBackgroundRecord);
            }
        }

        /// <summary>
        /// Read back the list of nodes connected to the bus.
        /// </summary>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="u8NodeCount">The number of node connected to the bus.</param>
        /// <param name="u32NodeIDList">The list of nodes.</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendGetSystemNodeListCmd(AltaroBusProtocol.LibraryBlockingMode eBlockingMode, byte u8NodeCount, ref uint[] u32NodeIDList)
        {
            AltaroBusAPI.OperationResult_t retVal;
            // The output array length comes from the caller's array, which must not be null. The
            // caller's reference is replaced by the new array.
            var outNodeIDList = new uint[u32NodeIDList.Length];
            lock (Sync)
            {
                // The first argument is always 1 here, whatever node the caller has in mind.
                retVal = OblaZa.AltaroBusAPI.SendGetSystemNodeListCmd(1, eBlockingMode, u8NodeCount, outNodeIDList);
                u32NodeIDList = outNodeIDList;
            }
            return retVal;
        }

        /// <summary>
        /// Read back the number of node connected to the bus.
        /// </summary>
        /// <param name="eBlockingMode">The communication blocking mode.</param>
        /// <param name="u8NodeCount">The number of nodes.</param>
        public AltaroBusAPI.OperationResult_t SendGetSystemNodeCountCmd(AltaroBusProtocol.LibraryBlockingMode eBlockingMode, ref byte u8NodeCount)
        {
            lock (Sync)
            {
                // The first argument is always 1, as in the node list request.
                return OblaZa.AltaroBusAPI.SendGetSystemNodeCountCmd(1, eBlockingMode, ref u8NodeCount);
            }
        }

        /// <summary>
        /// The command has to be sent to put a specified node into upload mode. While the node is in upload mode data transfer from the node to a remote storage is possible.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="blokingMode">The communication blocking mode.</param>
        public AltaroBusAPI.OperationResult_t SendStartUploadCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendStartUploadCmd(u32NodeIndex, blokingMode);
            }
        }

        /// <summary>
        /// The command has to be sent to stop upload data transfer from the node to a remote storage
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing)</param>
        /// <param name="blokingMode">The communication blocking mode</param>
        /// <returns>The operation result.</returns>
        public AltaroBusAPI.OperationResult_t SendStopUploadCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendStopUploadCmd(u32NodeIndex, blokingMode);
            }
        }

        /// <summary>
        /// Pads or truncates to exactly the given length. A null input becomes a string made only
        /// of padding.
        /// </summary>
        private string NormalizeStringLength(string s, int length)
        {
            var normalizedString = s ?? "";

            if (normalizedString.Length > length)
            {
                normalizedString = normalizedString.Substring(0, length);
            }
            if (normalizedString.Length < length)
            {
                normalizedString = normalizedString.PadRight(length, ' ');
            }
            return normalizedString;
        }

        /// <summary>
        /// Reads back of all four channels thresholds.
        /// </summary>
        /// <param name="u32NodeIndex">Specific NodeID or BROADCAST_NODE_INDEX(broadcast erasing).</param>
        /// <param name="u32requestFileIndex">The requested file index.</param>
        /// <param name="requestedThreshold">The list the read back thresholds are added to.</param>
        public void GetChannelThresholdFromFile(uint u32NodeIndex, uint u32requestFileIndex, ref IList<NewChannelThreshold> requestedThreshold)
        {
            // Four slots are allocated to match the four channels whose thresholds are read back.
            FileUtility.ChannelThreshold_t[] Thresholds = new FileUtility.ChannelThreshold_t[4];
            AltaroBusAPI.OperationResult_t retVal;
            lock (Sync)
            {
                //Read back thresholds data.
                retVal = FileUtility.GetChannelThresholdFromFile(u32NodeIndex, u32requestFileIndex, ref Thresholds);
            }
            // A failed read adds nothing; otherwise all four slots are appended to the caller's
            // list, so the list grows by four on each call. The list must not be null.
            if (retVal.eComunicationOpReturnCode != AltaroBusAPI.OpComunicationReturnCode.OP_EXE_OK)
            {
                return;
            }
            foreach (var item in Thresholds)
            {
                requestedThreshold.Add(NewChannelThresholdExpand.GetClass(item));
            }
        }
        public AltaroBusAPI.OperationResult_t SendNodeIdentifyCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode)
        {
            lock (Sync)
            {
                return OblaZa.AltaroBusAPI.SendNodeIdentifyCmd(u32NodeIndex, blokingMode);
            }
        }
    }
}
