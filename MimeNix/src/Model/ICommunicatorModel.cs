/*
 * Declares what a communicator offers over the AltaroBus protocol from the OblaZa library: setting
 * up, running and stopping the protocol on a named port, and sending commands to nodes picked by a
 * uint index. Most commands return an OperationResult_t. Those that read data deliver it through a
 * ref or [Out] parameter that the caller supplies. Each command also takes a LibraryBlockingMode
 * chosen by the caller.
 */
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using static OblaZa.AltaroBusProtocol;
using static OblaZa.AltaroBusAPI;
using MimeNix.Data;

namespace MimeNix.Model
{
    public interface ICommunicatorModel
    {

        object Sync { get; set; }
        /// <summary>
        /// Returns connection names as a string array; Init and Stop likewise name their port by a
        /// string.
        /// </summary>
        string[] GetConnectionsList();
        AltaroBusVersion GetOblaZa_x86_Version();

        AltaroBusVersion GetOblaZa_net_Version();

        /// <summary>
        /// Stop and Init return a short, not an OperationResult_t, and both take the port string,
        /// so a caller that wants to stop must still hold the string used for Init.
        /// </summary>
        short AltaroBusProtocolStop(string strCOMport);
        short AltaroBusProtocolInit(string strCOMport, LibraryBlockingMode blockingMode);
        bool AltaroBusProtocolIsInitialized();
        void AltaroBusProtocolRun();
        /// <summary>
        /// The parameter named blokingModeOperationResult_t is only the LibraryBlockingMode value,
        /// the same role eBlockingMode plays elsewhere.
        /// </summary>
        OperationResult_t SendNopCmd(uint u32NodeIndex, LibraryBlockingMode blokingModeOperationResult_t);
        OperationResult_t SendGetNodeInfoCmd(uint u32NodeIndex, LibraryBlockingMode blokingModeOperationResult_t, ref NodeInfo nodeInfo);
        OperationResult_t SendSetChannelConfigurationCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ChannelConfiguration_t cChannelCfg);
        /// <summary>
        /// Unlike the setter, which takes only a ChannelConfiguration_t, the getter needs
        /// u8ChannelIndex to pick the channel and fills ChannelCfg by ref.
        /// </summary>
        OperationResult_t SendGetChannelConfigurationCmd(uint u32NodeIndex, byte u8ChannelIndex, LibraryBlockingMode eBlockingMode, ref ChannelConfiguration_t ChannelCfg);
        /// <summary>
        /// globalNodeStart defaults to 0, so callers may leave it out.
        /// </summary>
        OperationResult_t SendStartAcquisitionCmd(uint u32NodeIndex, LibraryBlockingMode blokingModeOperationResult_t, uint globalNodeStart = 0);
        OperationResult_t SendStopAcquisitionCmd(uint u32NodeIndex, LibraryBlockingMode blokingModeOperationResult_t);
        OperationResult_t SendStartLegacyFwUpdate(uint u32NodeIndex, LibraryBlockingMode eBlockingMode);
        OperationResult_t SendSetDateTime(uint u32NodeIndex, LibraryBlockingMode eBlockingMode,  DateTime dateTime);
        OperationResult_t SendGetDateTime(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref SystemCalendar requestedSystemCalendar);
        OperationResult_t SendGetFileRecordCountCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, ref uint u32FileRecordCount);
        OperationResult_t SendGetFileRecordInfoCmd(uint u32NodeIndex, uint u32RequestedFileIndex, LibraryBlockingMode blokingModeOperationResult_t, ref FileInfo fileInfo);
        /// <summary>
        /// Reads the same entry as SendGetFileRecordInfoCmd by u32RequestedFileIndex, but into a
        /// CompactFileInfo instead of a FileInfo.
        /// </summary>
        OperationResult_t SendGetFileRecordInfoCompactCmd(uint u32NodeIndex, uint u32RequestedFileIndex, LibraryBlockingMode blokingModeOperationResult_t, ref CompactFileInfo fileInfo);
        /// <summary>
        /// Content is read in slices: ContentRecordStartIndex is a ulong offset and
        /// ContentRecordReadCount a byte, so one call asks for at most 255 records. The caller
        /// passes in the array, and the callee cannot replace it because it is not ref.
        /// </summary>
        OperationResult_t SendGetFileRecordContentCmd(uint u32NodeIndex, uint u32RequestedFileIndex, ulong ContentRecordStartIndex, byte ContentRecordReadCount, LibraryBlockingMode blokingModeOperationResult_t, [Out] FileContentDataRecordExtended[] fileContentRecord);
        OperationResult_t SendEraseDataMemoryCmd(uint u32NodeIndex, LibraryBlockingMode blokingModeOperationResult_t);
        OperationResult_t SendGetNodeDiagnosticCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, ref DiagnosticStruct pcDiagnosticStruct);
        OperationResult_t SendGetMemoryStatusCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref MemoryInfo_t pcMemoryInfo_t);
        OperationResult_t SendResetFactoryConfigurationCmd(uint u32NodeIndex, LibraryBlockingMode blokingModeOperationResult_t);
        /// <summary>
        /// AS4 and TM1 versions exist side by side for both status and configuration, each with its
        /// own struct type.
        /// </summary>
        OperationResult_t SendGetNodeStatusAS4Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeStatus_AS4_t pcNodeStatusInfo);
        OperationResult_t SendGetNodeStatusTM1Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeStatus_TM1_t pcNodeStatusInfo);
        /// <summary>
        /// Channel names are read into a ref string and written from a plain string, both picked by
        /// channelIndex.
        /// </summary>
        OperationResult_t SendGetChannelNameStringCmd(uint u32NodeIndex, LibraryBlockingMode blokingModeOperationResult_t, byte channelIndex, ref string channelName);
        OperationResult_t SendSetChannelNameStringCmd(uint u32NodeIndex, LibraryBlockingMode blokingModeOperationResult_t, byte channelIndex, string channelName);
        OperationResult_t SendSetNodeNameStringCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, string nodeName);
        OperationResult_t SendSetNodeConfigurationAS4Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, NodeUserConfigurationParameters_AS4_t cNodeCfg);
        OperationResult_t SendGetNodeConfigurationAS4Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeUserConfigurationParameters_AS4_t cNodeCfg);
        /// <summary>
        /// Takes only a preset byte, with no node index or blocking mode, and returns the unit text
        /// as a plain string.
        /// </summary>
        string GetUnitForSelectedPreset(byte preset);
        OperationResult_t SendSetZeroCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, byte u8ChannelIndex);
        OperationResult_t SendRemoveZeroCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, byte u8ChannelIndex);
        /// <summary>
        /// Last values arrive as raw uint words; SendGetValueString takes one such word with a
        /// channel index, fills a ref string and returns void, so no OperationResult_t reports its
        /// outcome.
        /// </summary>
        OperationResult_t SendGetLastValuesCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref uint[] u32LastBackgroundRecord);
        void SendGetValueString(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, byte u8channelindex, uint u32LastBackgroundRecord, ref string LastBackgroundRecord);
        /// <summary>
        /// Listing nodes takes two steps: this count is passed as u8NodeCount to
        /// SendGetSystemNodeListCmd, which fills u32NodeIDList. Because the count is a byte, the
        /// list covers at most 255 nodes.
        /// </summary>
        OperationResult_t SendGetSystemNodeCountCmd(LibraryBlockingMode eBlockingMode, ref byte u8NodeCount);
        OperationResult_t SendGetSystemNodeListCmd(LibraryBlockingMode eBlockingMode, byte u8NodeCount, ref uint[] u32NodeIDList);
        /// <summary>
        /// Gives no OperationResult_t; the result arrives only through requestedThreshold, to which a
        /// failed read adds nothing.
        /// </summary>
        void GetChannelThresholdFromFile(uint u32NodeIndex, uint u32requestFileIndex, ref IList<NewChannelThreshold> requestedThreshold);
        OperationResult_t SendSetNodeConfigurationTM1Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, NodeUserConfigurationParameters_TM1_t cNodeCfg);
        OperationResult_t SendGetNodeConfigurationTM1Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeUserConfigurationParameters_TM1_t cNodeCfg);
        OperationResult_t SendStartUploadCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode);
        OperationResult_t SendStopUploadCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode);
        /// <summary>
        /// Takes only the node index and blocking mode and carries no payload.
        /// </summary>
        OperationResult_t SendNodeIdentifyCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode);
    }
}
