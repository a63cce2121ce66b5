/*
 * Answers every bus command from in-memory canned data, so the model layer can run with no device
 * on the port. The bus is simulated as three nodes (indices 1 to 3) that each hold three file
 * records (indices 0 to 2). The node count, the node list, the record count and the info lookups
 * all agree on these numbers, so a caller that walks them sees a consistent picture. Channel
 * names, the node name and the AS4 and TM1 node configurations are fields that setters overwrite
 * and getters read back. These fields are shared by all node indices and last as long as the
 * instance. The erasing percentage advances on every status query, and live values come from a
 * shared random generator. No command checks the initialized flag, so commands can be called in
 * any order, with or without AltaroBusProtocolInit.
 */
using static OblaZa.AltaroBusAPI;
using static OblaZa.AltaroBusProtocol;
using MimeNix.Data;
using System;
using System.Collections.Generic;

namespace MimeNix.Model
{
    /// <summary>
    /// Hardware-free ICommunicatorModel. Apart from the file, channel and node index checks, every
    /// command reports success. State written through the setters lives only in this instance.
    /// </summary>
    public class FakeCommunicatorModel : ICommunicatorModel
    {


        /// <summary>
        /// Handed out and replaced through the Sync property; no method in this class locks on it,
        /// so any locking is up to callers.
        /// </summary>
        private object sync = new object();
        /// <summary>
        /// Set only by AltaroBusProtocolInit and read only by AltaroBusProtocolIsInitialized.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Names for channels 1 to 4 are stored at positions 0 to 3, and the channel name commands
        /// subtract one from the channel index to reach them. Each default is 15 characters long,
        /// nine of text and six spaces of padding. A new name stored by SendSetChannelNameStringCmd
        /// is kept exactly as given.
        /// </summary>
        private IList<String> channelsName = new List<String>() { "Channel 1      ", "Channel 2      ", "Channel 3      ", "Channel 4      " };


        /// <summary>
        /// Overwritten by SendSetNodeNameStringCmd and read back as the name in SendGetNodeInfoCmd.
        /// </summary>
        private string nodeName = "Node_Name      ";

        /// <summary>
        /// Holds the node configuration that SendSetNodeConfigurationAS4Cmd stores and
        /// SendGetNodeConfigurationAS4Cmd returns. u8TerminationEnabled is not listed in the
        /// initializer, so it starts at its default value until a setter call writes it.
        /// </summary>
        private NodeUserConfigurationParameters_AS4_t cAS4NodeConfig = new NodeUserConfigurationParameters_AS4_t()
        {
            u32MultifilePeriod = 0,
            u8MultifileEnabled = 0,
        };

        /// <summary>
        /// The TM1 counterpart of cAS4NodeConfig, written by SendSetNodeConfigurationTM1Cmd and
        /// read back by SendGetNodeConfigurationTM1Cmd. There is a single copy for all node
        /// indices.
        /// </summary>
        private NodeUserConfigurationParameters_TM1_t cTM1NodeConfig = new NodeUserConfigurationParameters_TM1_t()
        {
            u32UploadPeriod = 10,
            u8SaveDistributedFiles = 1,
            u8Spare1 = 1,
        };


        /// <summary>
        /// A counter shared by the three status commands. Each call raises it by 10 modulo 110, so
        /// successive values are 10, 20, ..., 100 and then 0 again. The AS4-shaped status replies
        /// report this value, while the TM1 status call advances it without reporting it.
        /// </summary>
        private byte u8ErasingPercentage = 0;
        /// <summary>
        /// A single generator for the whole instance, so repeated calls to SendGetLastValuesCmd and
        /// SendGetValueString keep advancing one sequence. SendGetFileRecordContentCmd does not use
        /// it; it builds its own.
        /// </summary>
        Random rand = new Random();



        /// <summary>
        /// The port list always holds one entry, whatever ports the machine actually has.
        /// </summary>
        public string[] GetConnectionsList()
        {
            return new string[] { "COM1" };
        }

            /// <summary>
            /// Replacing the object through the setter only changes what later callers of the
            /// getter receive.
            /// </summary>
            public object Sync { get => sync; set => sync = value; }

        /// <summary>
        /// Every version field is zero, unlike the .NET version below, which is asked of the
        /// library.
        /// </summary>
        public AltaroBusVersion GetOblaZa_x86_Version()
        {
            // All four parts are zero.
            return new AltaroBusVersion() {u32Major = 0, u32Minor = 0, u32Build = 0, u32Revision =0 };
        }

        /// <summary>
        /// This is the one version query that reaches the real library rather than inventing a
        /// value.
        /// </summary>
        public AltaroBusVersion GetOblaZa_net_Version()
        {
            // Calls the static method of the bus API with the full type name, which keeps it apart
            // from this instance method of the same name.
            return OblaZa.AltaroBusAPI.GetOblaZa_net_Version();
        }

        /// <summary>
        /// Any port and mode succeed and mark the model initialized. Nothing shown resets the flag,
        /// so AltaroBusProtocolStop leaves it set.
        /// </summary>
        public short AltaroBusProtocolInit(string strCOMport, LibraryBlockingMode blockingMode)
        {
            // Ignores both the port name and the blocking mode, so no port is opened or checked.
            isInitialized = true;
            // A return of zero is what this model uses for success here and in the two s16 calls.
            return 0;
        }

        /// <summary>
        /// Returns false until AltaroBusProtocolInit has been called once, and true from then on.
        /// </summary>
        public bool AltaroBusProtocolIsInitialized()
        {
            return isInitialized;
        }

        /// <summary>
        /// Passes the preset straight to the library's lookup, so units match what the real
        /// communicator would report.
        /// </summary>
        public string GetUnitForSelectedPreset(byte preset)
        {
            // Uses the static library method, not a canned value.
            return OblaZa.AltaroBusAPI.GetUnitForSelectedPreset(preset);
        }

        /// <summary>
        /// Returns 1, whereas Init returns 0. The port argument is ignored and no state changes.
        /// </summary>
        public short AltaroBusProtocolStop(string strCOMport)
        {
            // The initialized flag stays as it was.
            return 1;
        }

        /// <summary>
        /// Returns zero and does nothing else.
        /// </summary>
        public short s16AltaroBusInit()
        {
            return 0;
        }

        /// <summary>
        /// Returns zero without running anything.
        /// </summary>
        public short s16AltaroBusRun()
        {
            return 0;
        }

        /// <summary>
        /// There is no protocol to pump without hardware.
        /// </summary>
        public void AltaroBusProtocolRun()
        {
        }

        /// <summary>
        /// Nodes 1 and 2 of the node list are AS4 nodes and node 3 a TM1 node, each with 4
        /// channels. Any other index answers RESP_WRONG_PARAM and leaves nodeInfo unchanged.
        /// </summary>
        public unsafe OperationResult_t SendGetNodeInfoCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, ref NodeInfo nodeInfo)
        {
            // u32NodeIndex is unsigned, so this rejects 0 and anything above 3, which matches the
            // three IDs that SendGetSystemNodeListCmd hands out.
            if (u32NodeIndex < 1 || u32NodeIndex > 3)
            {
                // A rejected index still reports OP_EXE_OK at the communication level. Only the
                // response code carries the failure.
                return new OperationResult_t() {
                    eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                    eGenericMsgResponseCode = GenericMsgResponseCode.RESP_WRONG_PARAM};
            }
            // Only index 3 gets the TM1 part number; indices 1 and 2 get the AS4 one.
            string partNumber = u32NodeIndex == 3 ? "ALTARO TM1" : "ALTARO AS4";
            // The index is padded to eight digits. For example, node 2 gives "SN00000002", ten
            // characters, so bytes 10 to 14 of the serial field become zero.
            string serialNumber = "SN" + u32NodeIndex.ToString("D8");
            // The texts fill the 15-byte fields and the rest is zero.
            for (int i = 0; i < 15; i++)
            {
                // Each char is cast to byte, which keeps only its low 8 bits in an unchecked
                // context. Only characters below 256 come through unchanged.
                nodeInfo.s8PartNumber[i] = i < partNumber.Length ? (byte)partNumber[i] : (byte)0;
                nodeInfo.s8SerialNumber[i] = i < serialNumber.Length ? (byte)serialNumber[i] : (byte)0;
                // A node name longer than 15 characters is cut at 15. The default name is exactly
                // 15 characters, so no zero byte follows it.
                nodeInfo.s8Name[i] = i < nodeName.Length ? (byte)nodeName[i] : (byte)0;
            }
            // The unique ID is simply the index that was asked for. Node 2 reports ID 2.
            nodeInfo.u32UniqueID = u32NodeIndex;
            nodeInfo.u16HwVer = 1;
            nodeInfo.u8HwCfg = 0;
            nodeInfo.cFwVer = new FwVersion() { u16Major = 1, u16Minor = 0, u16Revision = 0, u16Compatibility = 1 };
            // Always four channels, which matches the four entries of channelsName and the four
            // channel configurations in the file info.
            nodeInfo.u8ChannelCount = 4;
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Nothing is erased. The record count stays 3 and the status replies keep reporting used
        /// memory.
        /// </summary>
        public OperationResult_t SendEraseDataMemoryCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK
            };
        }

        /// <summary>
        /// Channels 1 to 4 get the same fixed setup apart from eChannelIndex. Any other index
        /// leaves ChannelCfg exactly as the caller passed it, yet the reply is still RESP_OK. A
        /// caller therefore cannot tell a skipped fill from a real one by the return value.
        /// </summary>
        public OperationResult_t SendGetChannelConfigurationCmd(uint u32NodeIndex, byte u8ChannelIndex, LibraryBlockingMode eBlockingMode, ref ChannelConfiguration_t ChannelCfg)
        {
            // u8ChannelIndex is a byte, so 0 and 5 to 255 fall outside this test.
            if ((u8ChannelIndex >= 1) && (u8ChannelIndex <= 4))
            {
                // The byte index is stored as given. Asking for channel 3 returns eChannelIndex 3.
                ChannelCfg.eChannelIndex = u8ChannelIndex;
                // Every in-range channel reports itself enabled, with the 25 mm linear position
                // preset in VOLT1 mode.
                ChannelCfg.u8IsEnabled = 1;
                ChannelCfg.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                ChannelCfg.eMode = ChannelMode_t.CH_MODE_VOLT1;
                ChannelCfg.u8SensorsPowerSupplyEnabled = 0;
                // Both sampling periods and all thresholds are zero here. Values written by
                // SendSetChannelConfigurationCmd are not kept, so they never appear in this reply.
                ChannelCfg.u64LowFrequencySamplingPeriod = 0;
                ChannelCfg.u64HighFrequencySamplingPeriod = 0;

                ChannelCfg.f32RelativeThresholdMin = 0;
                ChannelCfg.f32RelativeThresholdMax = 0;

                ChannelCfg.f32AbsoluteThresholdMin = 0;
                ChannelCfg.f32AbsoluteThresholdMax = 0;

                ChannelCfg.u32PreTriggerStorageTime = 0;
                ChannelCfg.u32PostTriggerStorageTime = 0;

                ChannelCfg.u8SensorValueIsInverted = 0;
            }

            return new OperationResult_t()
            {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK
            };
        }

        /// <summary>
        /// Returns the same calendar on every call. SendSetDateTime stores nothing, so a time that
        /// was set is not read back.
        /// </summary>
        public OperationResult_t SendGetDateTime(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref SystemCalendar requestedSystemCalendar)
        {
            // Every field is set to 1 except the year field.
            requestedSystemCalendar.u16Milliseconds = 1;
            requestedSystemCalendar.u8Seconds = 1;
            requestedSystemCalendar.u8Minutes = 1;
            requestedSystemCalendar.u8Hours = 1;
            requestedSystemCalendar.u8Days = 1;
            requestedSystemCalendar.u8Weekday = 1;
            requestedSystemCalendar.u8Months = 1;
            // The year field is the only one not set to 1.
            requestedSystemCalendar.u8Years = 120;


            return new OperationResult_t()
            {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK
            };
        }

        /// <summary>
        /// Only file index 0 gets data; for any other index the array is left untouched. In both
        /// cases the reply is RESP_OK. The start index and read count are not used. The whole array
        /// length is filled instead, so the caller's array size decides how many records come back.
        /// </summary>
        public OperationResult_t SendGetFileRecordContentCmd(uint u32NodeIndex, uint u32RequestedFileIndex, ulong ContentRecordStartIndex, byte ContentRecordReadCount, LibraryBlockingMode blokingMode, [System.Runtime.InteropServices.Out] FileContentDataRecordExtended[] fileContentRecord)
        {
            // A new generator on each call, separate from the rand field.
            Random r = new Random();
            if(u32RequestedFileIndex == 0)
            {
                // Writes go straight into the caller's array, so the caller sees them once the
                // call returns.
                for(int i = 0; i < fileContentRecord.Length; i++)
                {
                    // Next(0, 100) excludes its upper bound, so samples range from 0 to 99.
                    fileContentRecord[i].u32SampleValue = (uint)r.Next(0, 100);
                    // Every record is tagged with input channel 1, which matches the file info
                    // where channel 1 is the only enabled channel.
                    fileContentRecord[i].eChannelIndex = InputChannelIndex.IN_CH1;
                }
            }


            return new OperationResult_t()
            {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK
            };
        }

        /// <summary>
        /// The count is always 3, whatever node is asked. File indices 0 to 2 are the ones that the
        /// two full file-info commands answer.
        /// </summary>
        public OperationResult_t SendGetFileRecordCountCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, ref uint u32FileRecordCount)
        {
            // Overwrites whatever count the caller passed in.
            u32FileRecordCount = 3;

            return new OperationResult_t()
            {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK
            };
        }

        /// <summary>
        /// File indices 0, 1 and 2 all get the same record; any higher index gets
        /// RESP_FILE_NOT_FOUND and fileInfo is left unchanged. The record runs from 7:00 to 8:00 on
        /// one day, has channel 1 enabled and channels 2 to 4 disabled, and holds 296 samples.
        /// </summary>
        public OperationResult_t SendGetFileRecordInfoCmd(uint u32NodeIndex, uint u32RequestedFileIndex, LibraryBlockingMode blokingMode, ref FileInfo fileInfo)
        {
            // The index is unsigned, so this test accepts exactly 0, 1 and 2, which agrees with
            // the record count of 3.
            if (u32RequestedFileIndex <= 2)
            {
                // Start and stop differ only in the hour (7 and 8). Every other calendar field is
                // the same.
                fileInfo.cStartTimeStamp.u16Milliseconds = 0;
                fileInfo.cStartTimeStamp.u8Seconds = 0;
                fileInfo.cStartTimeStamp.u8Minutes = 0;
                fileInfo.cStartTimeStamp.u8Hours = 7;
                fileInfo.cStartTimeStamp.u8Days = 17;
                fileInfo.cStartTimeStamp.u8Weekday = 5;
                fileInfo.cStartTimeStamp.u8Months = 5;
                fileInfo.cStartTimeStamp.u8Years = 119;

                fileInfo.cStopTimeStamp.u16Milliseconds = 0;
                fileInfo.cStopTimeStamp.u8Seconds = 0;
                fileInfo.cStopTimeStamp.u8Minutes = 0;
                fileInfo.cStopTimeStamp.u8Hours = 8;
                fileInfo.cStopTimeStamp.u8Days = 17;
                fileInfo.cStopTimeStamp.u8Weekday = 5;
                fileInfo.cStopTimeStamp.u8Months = 5;
                fileInfo.cStopTimeStamp.u8Years = 119;

                // This zero is overwritten a few lines below by 10000, so channel 1 reports a
                // low-frequency period of 10000 and a high-frequency period of 1000.
                fileInfo.cChannelConfiguration_1.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_1.eChannelIndex = 1;
                // Channel 1 is the only channel marked enabled. Channels 2 to 4 below are set to 0
                // with zero periods.
                fileInfo.cChannelConfiguration_1.u8IsEnabled = 1;
                fileInfo.cChannelConfiguration_1.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                fileInfo.cChannelConfiguration_1.eMode = ChannelMode_t.CH_MODE_VOLT1;
                fileInfo.cChannelConfiguration_1.u8SensorsPowerSupplyEnabled = 0;
                fileInfo.cChannelConfiguration_1.u64LowFrequencySamplingPeriod = 10000;
                fileInfo.cChannelConfiguration_1.u64HighFrequencySamplingPeriod = 1000;

                fileInfo.cChannelConfiguration_1.f32RelativeThresholdMin = 0;
                fileInfo.cChannelConfiguration_1.f32RelativeThresholdMax = 0;

                fileInfo.cChannelConfiguration_1.f32AbsoluteThresholdMin = 0;
                fileInfo.cChannelConfiguration_1.f32AbsoluteThresholdMax = 0;

                fileInfo.cChannelConfiguration_1.u32PreTriggerStorageTime = 0;
                fileInfo.cChannelConfiguration_1.u32PostTriggerStorageTime = 0;

                fileInfo.cChannelConfiguration_1.u8SensorValueIsInverted = 0;


                // For channels 2 to 4, the low-frequency period is written twice, and both writes
                // are zero.
                fileInfo.cChannelConfiguration_2.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_2.eChannelIndex = 2;
                fileInfo.cChannelConfiguration_2.u8IsEnabled = 0;
                fileInfo.cChannelConfiguration_2.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                fileInfo.cChannelConfiguration_2.eMode = ChannelMode_t.CH_MODE_VOLT1;
                fileInfo.cChannelConfiguration_2.u8SensorsPowerSupplyEnabled = 0;
                fileInfo.cChannelConfiguration_2.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_2.u64HighFrequencySamplingPeriod = 0;

                fileInfo.cChannelConfiguration_2.f32RelativeThresholdMin = 0;
                fileInfo.cChannelConfiguration_2.f32RelativeThresholdMax = 0;

                fileInfo.cChannelConfiguration_2.f32AbsoluteThresholdMin = 0;
                fileInfo.cChannelConfiguration_2.f32AbsoluteThresholdMax = 0;

                fileInfo.cChannelConfiguration_2.u32PreTriggerStorageTime = 0;
                fileInfo.cChannelConfiguration_2.u32PostTriggerStorageTime = 0;

                fileInfo.cChannelConfiguration_2.u8SensorValueIsInverted = 0;


                fileInfo.cChannelConfiguration_3.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_3.eChannelIndex = 3;
                fileInfo.cChannelConfiguration_3.u8IsEnabled = 0;
                fileInfo.cChannelConfiguration_3.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                fileInfo.cChannelConfiguration_3.eMode = ChannelMode_t.CH_MODE_VOLT1;
                fileInfo.cChannelConfiguration_3.u8SensorsPowerSupplyEnabled = 0;
                fileInfo.cChannelConfiguration_3.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_3.u64HighFrequencySamplingPeriod = 0;

                fileInfo.cChannelConfiguration_3.f32RelativeThresholdMin = 0;
                fileInfo.cChannelConfiguration_3.f32RelativeThresholdMax = 0;

                fileInfo.cChannelConfiguration_3.f32AbsoluteThresholdMin = 0;
                fileInfo.cChannelConfiguration_3.f32AbsoluteThresholdMax = 0;

                fileInfo.cChannelConfiguration_3.u32PreTriggerStorageTime = 0;
                fileInfo.cChannelConfiguration_3.u32PostTriggerStorageTime = 0;

                fileInfo.cChannelConfiguration_3.u8SensorValueIsInverted = 0;


                fileInfo.cChannelConfiguration_4.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_4.eChannelIndex = 4;
                fileInfo.cChannelConfiguration_4.u8IsEnabled = 0;
                fileInfo.cChannelConfiguration_4.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                fileInfo.cChannelConfiguration_4.eMode = ChannelMode_t.CH_MODE_VOLT1;
                fileInfo.cChannelConfiguration_4.u8SensorsPowerSupplyEnabled = 0;
                fileInfo.cChannelConfiguration_4.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_4.u64HighFrequencySamplingPeriod = 0;

                fileInfo.cChannelConfiguration_4.f32RelativeThresholdMin = 0;
                fileInfo.cChannelConfiguration_4.f32RelativeThresholdMax = 0;

                fileInfo.cChannelConfiguration_4.f32AbsoluteThresholdMin = 0;
                fileInfo.cChannelConfiguration_4.f32AbsoluteThresholdMax = 0;

                fileInfo.cChannelConfiguration_4.u32PreTriggerStorageTime = 0;
                fileInfo.cChannelConfiguration_4.u32PostTriggerStorageTime = 0;

                fileInfo.cChannelConfiguration_4.u8SensorValueIsInverted = 0;


                // This count does not match the data. SendGetFileRecordContentCmd fills as many
                // records as the caller's array has, whatever this count says.
                fileInfo.u64SampleCount = 296;


                // Every marker field set here is zero. u32multifileCounter is not written and
                // keeps whatever value the caller's struct had.
                fileInfo.cFileMarker.u32rawTimeStamp = 0;
                fileInfo.cFileMarker.u32startNodeID = 0;
                fileInfo.cFileMarker.u8Spare0 = 0;
                fileInfo.cFileMarker.u8Spare1 = 0;
                fileInfo.cFileMarker.u8Spare2 = 0;


                // Success reports both OP_EXE_OK and RESP_OK.
                return new OperationResult_t() {
                    eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                    eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK };
            }

            else
            {
                // A missing file is reported with OP_EXE_OK and RESP_FILE_NOT_FOUND. The Slim
                // variant reports the same case with OP_TIMEOUT instead.
                return new OperationResult_t() {
                    eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                    eGenericMsgResponseCode = GenericMsgResponseCode.RESP_FILE_NOT_FOUND};
            }
            
        }

        /// <summary>
        /// The memory struct is returned exactly as passed. The memory figures appear only in the
        /// node status replies.
        /// </summary>
        public OperationResult_t SendGetMemoryStatusCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref MemoryInfo_t pcMemoryInfo_t)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// The diagnostic struct is not filled, so the caller sees its own initial values.
        /// </summary>
        public OperationResult_t SendGetNodeDiagnosticCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, ref DiagnosticStruct pcDiagnosticStruct)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Fills the AS4-shaped status with fixed values: idle, battery at 100, and 512 of 1024
        /// memory units used. The erasing percentage comes from the counter it shares with the
        /// other two status commands.
        /// </summary>
        public OperationResult_t SendGetNodeStatusCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeStatus_AS4_t pcNodeStatusInfo)
        {
            pcNodeStatusInfo.eNodeStatus = NodeStatus_t.NODE_STATUS_IDLE;
            pcNodeStatusInfo.u8InternalBatteryPercentage = 100;
            pcNodeStatusInfo.cMemoryInfo.u32FreeMemory = 512;
            pcNodeStatusInfo.cMemoryInfo.u32TotalMemorySize = 1024;
            pcNodeStatusInfo.cMemoryInfo.u32UsedMemory = 512;
            // The sum is computed as int, so the largest value before the modulo is 110, which
            // fits a byte. Trace: 90 gives 100, then 100 gives 110 % 110 = 0.
            u8ErasingPercentage = (byte)((u8ErasingPercentage + 10) % (100 + 10));
            pcNodeStatusInfo.cMemoryInfo.u8ErasingPercentage = u8ErasingPercentage;
            // Three used records out of a maximum of 100, which matches SendGetFileRecordCountCmd.
            pcNodeStatusInfo.cMemoryInfo.u32UsedFileRecordCount = 3;
            pcNodeStatusInfo.cMemoryInfo.u32MaxFileRecordCount = 100;

            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Always answers as if the node replied, whatever index is given.
        /// </summary>
        public OperationResult_t SendNopCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Nothing is reset. The stored names and node configurations keep their current values.
        /// </summary>
        public OperationResult_t SendResetFactoryConfigurationCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// The configuration is discarded, so SendGetChannelConfigurationCmd keeps returning its
        /// fixed setup.
        /// </summary>
        public OperationResult_t SendSetChannelConfigurationCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ChannelConfiguration_t cChannelCfg)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// The time passed in is ignored. SendGetDateTime keeps returning its fixed calendar.
        /// </summary>
        public OperationResult_t SendSetDateTime(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, DateTime dateTime)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// No acquisition state is kept. The node status stays NODE_STATUS_IDLE before and after
        /// this call.
        /// </summary>
        public OperationResult_t SendStartAcquisitionCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, uint globalNodeStart)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Reports success without any firmware transfer.
        /// </summary>
        public OperationResult_t SendStartLegacyFwUpdate(uint u32NodeIndex, LibraryBlockingMode eBlockingMode)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Reports success and changes no state.
        /// </summary>
        public OperationResult_t SendStopAcquisitionCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// A valid channel reads the current entry of channelsName, including any name stored by
        /// SendSetChannelNameStringCmd. An invalid channel leaves channelName unchanged.
        /// </summary>
        public OperationResult_t SendGetChannelNameStringCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, byte channelIndex, ref String channelName)
        {
            // The byte is promoted to int before the subtraction, so channel 0 gives -1 and fails
            // the first test rather than wrapping around.
            if (channelIndex - 1 >= 0 && channelIndex - 1 < 4) { //4 it's the number of channel in the fake file
                 // Channel 1 reads position 0 of the list.
                 channelName = channelsName[channelIndex - 1];
            }
            else
            {
                // Bad channel numbers get OP_EXE_OK with RESP_WRONG_PARAM, the same pair that
                // SendGetNodeInfoCmd uses for a bad node index.
                return new OperationResult_t() {
                    eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                    eGenericMsgResponseCode = GenericMsgResponseCode.RESP_WRONG_PARAM};
            }

            

            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Uses the same 1 to 4 range check as the getter. The new name replaces the list entry for
        /// all node indices at once, because there is only one list.
        /// </summary>
        public OperationResult_t SendSetChannelNameStringCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, byte channelIndex, string channelName)
        {
            if (channelIndex - 1 >= 0 && channelIndex - 1 < 4)
            {
                // The name is stored as given, with no padding or trimming to 15 characters.
                // Length only matters when a name passes through SendGetNodeInfoCmd, and only for
                // the node name.
                channelsName[channelIndex - 1] = channelName;
            }
            else { 
                // An out-of-range channel leaves the list unchanged.
                return new OperationResult_t() {
                    eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                    eGenericMsgResponseCode = GenericMsgResponseCode.RESP_WRONG_PARAM};
            }
            

          

            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// The node index is ignored, so renaming any node renames all three in later
        /// SendGetNodeInfoCmd replies.
        /// </summary>
        public OperationResult_t SendSetNodeNameStringCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode, string nodeName)
        {
            // this. is needed because the parameter has the same name as the field.
            this.nodeName = nodeName;

            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Copies three fields into the single stored AS4 configuration, whatever the node index.
        /// Other fields of cNodeCfg are not kept.
        /// </summary>
        public OperationResult_t SendSetNodeConfigurationAS4Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, NodeUserConfigurationParameters_AS4_t cNodeCfg)
        {
            cAS4NodeConfig.u32MultifilePeriod = cNodeCfg.u32MultifilePeriod;
            cAS4NodeConfig.u8MultifileEnabled = cNodeCfg.u8MultifileEnabled;
            // This is the only way u8TerminationEnabled changes from its default.
            cAS4NodeConfig.u8TerminationEnabled = cNodeCfg.u8TerminationEnabled;

            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Writes back exactly the three fields that the setter stores. Other fields of the
        /// caller's struct keep their incoming values.
        /// </summary>
        public OperationResult_t SendGetNodeConfigurationAS4Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeUserConfigurationParameters_AS4_t cNodeCfg)
        {
            cNodeCfg.u32MultifilePeriod = cAS4NodeConfig.u32MultifilePeriod;
            cNodeCfg.u8MultifileEnabled = cAS4NodeConfig.u8MultifileEnabled;
            cNodeCfg.u8TerminationEnabled = cAS4NodeConfig.u8TerminationEnabled;
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// The zero request is accepted and nothing is recorded, so later values are unaffected.
        /// </summary>
        public OperationResult_t SendSetZeroCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, byte u8ChannelIndex)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Like SendSetZeroCmd, this has no effect on any returned value.
        /// </summary>
        public OperationResult_t SendRemoveZeroCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, byte u8ChannelIndex)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Replaces the caller's array reference with a new four-element array, one value per
        /// channel. Any array the caller passed in is not written to.
        /// </summary>
        public OperationResult_t SendGetLastValuesCmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref UInt32[] u32LastBackgroundRecord)
        {
            // Each value is drawn from the shared rand field and ranges from 0 to 99, so two calls
            // in a row usually differ.
            u32LastBackgroundRecord = new uint[]{
                (uint)rand.Next(0, 100),
                (uint)rand.Next(0, 100),
                (uint)rand.Next(0, 100),
                (uint)rand.Next(0, 100),
            };
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// The record argument is not used. The string is a fresh random integer from 0 to 99,
        /// drawn from the same generator as SendGetLastValuesCmd.
        /// </summary>
        public void SendGetValueString(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, byte u8channelindex, uint u32LastBackgroundRecord, ref string LastBackgroundRecord)
        {
            LastBackgroundRecord = rand.Next(0, 100).ToString();
        }

        /// <summary>
        /// The requested count is not used. The reply is always the three IDs 1, 2 and 3, and these
        /// are the indices SendGetNodeInfoCmd accepts.
        /// </summary>
        public OperationResult_t SendGetSystemNodeListCmd(LibraryBlockingMode eBlockingMode, byte u8NodeCount, ref uint[] u32NodeIDList)
        {
            // A new array replaces the caller's, so a caller that passes null is fine.
            u32NodeIDList = new uint[]{1,2,3};

            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Three nodes, which agrees with the list above.
        /// </summary>
        public OperationResult_t SendGetSystemNodeCountCmd(LibraryBlockingMode eBlockingMode, ref byte u8NodeCount)
        {
            u8NodeCount = 3;

            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Appends four threshold sets, one per channel, without clearing the list first. Calling
        /// it twice on the same list leaves eight entries. A null list throws
        /// NullReferenceException at the first Add. The node and file indices are not used.
        /// </summary>
        public void GetChannelThresholdFromFile(uint u32NodeIndex, uint u32requestFileIndex, ref IList<NewChannelThreshold> requestedThreshold)
        {
            // Channel 1 gets the widest limits. Each following entry narrows the absolute limits
            // by 10 and the relative limits by 10.
            requestedThreshold.Add(new NewChannelThreshold()
            {
                F32AbsoluteThresholdMax = 100,
                F32AbsoluteThresholdMin = -100,
                F32RelativeThresholdMax = 50,
                F32RelativeThresholdMin = -50,
            });

            requestedThreshold.Add(new NewChannelThreshold()
            {
                F32AbsoluteThresholdMax = 90,
                F32AbsoluteThresholdMin = -90,
                F32RelativeThresholdMax = 40,
                F32RelativeThresholdMin = -40,
            });

            requestedThreshold.Add(new NewChannelThreshold()
            {
                F32AbsoluteThresholdMax = 80,
                F32AbsoluteThresholdMin = -80,
                F32RelativeThresholdMax = 30,
                F32RelativeThresholdMin = -30,
            });

            // Channel 4 gets the narrowest limits, plus and minus 70 absolute and plus and minus
            // 20 relative.
            requestedThreshold.Add(new NewChannelThreshold()
            {
                F32AbsoluteThresholdMax = 70,
                F32AbsoluteThresholdMin = -70,
                F32RelativeThresholdMax = 20,
                F32RelativeThresholdMin = -20,
            });
        }

        /// <summary>
        /// Fills the same fixed record as SendGetFileRecordInfoCmd for file indices 0 to 2, but
        /// builds its result field by field. On success only the communication code is set, so the
        /// response code keeps its default value. A missing file reports OP_TIMEOUT together with
        /// RESP_FILE_NOT_FOUND.
        /// </summary>
        public OperationResult_t SendGetFileRecordInfoSlimCmd(uint u32NodeIndex, uint u32RequestedFileIndex, LibraryBlockingMode blokingMode, ref FileInfo fileInfo)
        {
            // Both codes start at their enum defaults, and each branch below sets only the codes
            // it names.
            OperationResult_t result = new OperationResult_t();
            // Same range as the full info command: 0, 1 and 2.
            if (u32RequestedFileIndex <= 2)
            {
                fileInfo.cStartTimeStamp.u16Milliseconds = 0;
                fileInfo.cStartTimeStamp.u8Seconds = 0;
                fileInfo.cStartTimeStamp.u8Minutes = 0;
                fileInfo.cStartTimeStamp.u8Hours = 7;
                fileInfo.cStartTimeStamp.u8Days = 17;
                fileInfo.cStartTimeStamp.u8Weekday = 5;
                fileInfo.cStartTimeStamp.u8Months = 5;
                fileInfo.cStartTimeStamp.u8Years = 119;

                fileInfo.cStopTimeStamp.u16Milliseconds = 0;
                fileInfo.cStopTimeStamp.u8Seconds = 0;
                fileInfo.cStopTimeStamp.u8Minutes = 0;
                fileInfo.cStopTimeStamp.u8Hours = 8;
                fileInfo.cStopTimeStamp.u8Days = 17;
                fileInfo.cStopTimeStamp.u8Weekday = 5;
                fileInfo.cStopTimeStamp.u8Months = 5;
                fileInfo.cStopTimeStamp.u8Years = 119;

                fileInfo.cChannelConfiguration_1.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_1.eChannelIndex = 1;
                fileInfo.cChannelConfiguration_1.u8IsEnabled = 1;
                fileInfo.cChannelConfiguration_1.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                fileInfo.cChannelConfiguration_1.eMode = ChannelMode_t.CH_MODE_VOLT1;
                fileInfo.cChannelConfiguration_1.u8SensorsPowerSupplyEnabled = 0;
                fileInfo.cChannelConfiguration_1.u64LowFrequencySamplingPeriod = 10000;
                fileInfo.cChannelConfiguration_1.u64HighFrequencySamplingPeriod = 1000;

                fileInfo.cChannelConfiguration_1.f32RelativeThresholdMin = 0;
                fileInfo.cChannelConfiguration_1.f32RelativeThresholdMax = 0;

                fileInfo.cChannelConfiguration_1.f32AbsoluteThresholdMin = 0;
                fileInfo.cChannelConfiguration_1.f32AbsoluteThresholdMax = 0;

                fileInfo.cChannelConfiguration_1.u32PreTriggerStorageTime = 0;
                fileInfo.cChannelConfiguration_1.u32PostTriggerStorageTime = 0;

                fileInfo.cChannelConfiguration_1.u8SensorValueIsInverted = 0;


                fileInfo.cChannelConfiguration_2.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_2.eChannelIndex = 2;
                fileInfo.cChannelConfiguration_2.u8IsEnabled = 0;
                fileInfo.cChannelConfiguration_2.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                fileInfo.cChannelConfiguration_2.eMode = ChannelMode_t.CH_MODE_VOLT1;
                fileInfo.cChannelConfiguration_2.u8SensorsPowerSupplyEnabled = 0;
                fileInfo.cChannelConfiguration_2.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_2.u64HighFrequencySamplingPeriod = 0;

                fileInfo.cChannelConfiguration_2.f32RelativeThresholdMin = 0;
                fileInfo.cChannelConfiguration_2.f32RelativeThresholdMax = 0;

                fileInfo.cChannelConfiguration_2.f32AbsoluteThresholdMin = 0;
                fileInfo.cChannelConfiguration_2.f32AbsoluteThresholdMax = 0;

                fileInfo.cChannelConfiguration_2.u32PreTriggerStorageTime = 0;
                fileInfo.cChannelConfiguration_2.u32PostTriggerStorageTime = 0;

                fileInfo.cChannelConfiguration_2.u8SensorValueIsInverted = 0;


                fileInfo.cChannelConfiguration_3.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_3.eChannelIndex = 3;
                fileInfo.cChannelConfiguration_3.u8IsEnabled = 0;
                fileInfo.cChannelConfiguration_3.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                fileInfo.cChannelConfiguration_3.eMode = ChannelMode_t.CH_MODE_VOLT1;
                fileInfo.cChannelConfiguration_3.u8SensorsPowerSupplyEnabled = 0;
                fileInfo.cChannelConfiguration_3.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_3.u64HighFrequencySamplingPeriod = 0;

                fileInfo.cChannelConfiguration_3.f32RelativeThresholdMin = 0;
                fileInfo.cChannelConfiguration_3.f32RelativeThresholdMax = 0;

                fileInfo.cChannelConfiguration_3.f32AbsoluteThresholdMin = 0;
                fileInfo.cChannelConfiguration_3.f32AbsoluteThresholdMax = 0;

                fileInfo.cChannelConfiguration_3.u32PreTriggerStorageTime = 0;
                fileInfo.cChannelConfiguration_3.u32PostTriggerStorageTime = 0;

                fileInfo.cChannelConfiguration_3.u8SensorValueIsInverted = 0;


                fileInfo.cChannelConfiguration_4.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_4.eChannelIndex = 4;
                fileInfo.cChannelConfiguration_4.u8IsEnabled = 0;
                fileInfo.cChannelConfiguration_4.eCfgPreset = ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
                fileInfo.cChannelConfiguration_4.eMode = ChannelMode_t.CH_MODE_VOLT1;
                fileInfo.cChannelConfiguration_4.u8SensorsPowerSupplyEnabled = 0;
                fileInfo.cChannelConfiguration_4.u64LowFrequencySamplingPeriod = 0;
                fileInfo.cChannelConfiguration_4.u64HighFrequencySamplingPeriod = 0;

                fileInfo.cChannelConfiguration_4.f32RelativeThresholdMin = 0;
                fileInfo.cChannelConfiguration_4.f32RelativeThresholdMax = 0;

                fileInfo.cChannelConfiguration_4.f32AbsoluteThresholdMin = 0;
                fileInfo.cChannelConfiguration_4.f32AbsoluteThresholdMax = 0;

                fileInfo.cChannelConfiguration_4.u32PreTriggerStorageTime = 0;
                fileInfo.cChannelConfiguration_4.u32PostTriggerStorageTime = 0;

                fileInfo.cChannelConfiguration_4.u8SensorValueIsInverted = 0;


                fileInfo.u64SampleCount = 296;


                fileInfo.cFileMarker.u32rawTimeStamp = 0;
                fileInfo.cFileMarker.u32startNodeID = 0;
                fileInfo.cFileMarker.u8Spare0 = 0;
                fileInfo.cFileMarker.u8Spare1 = 0;
                fileInfo.cFileMarker.u8Spare2 = 0;
                // eGenericMsgResponseCode is not assigned on this path.
                result.eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK;
            }
            else
            {
                // Callers that check only the communication code will treat a missing file here as
                // a timeout.
                result.eComunicationOpReturnCode = OpComunicationReturnCode.OP_TIMEOUT;
                result.eGenericMsgResponseCode = GenericMsgResponseCode.RESP_FILE_NOT_FOUND;
            }
            // Both branches return through this one result value.
            return result;
        }

        /// <summary>
        /// Answers for every file index; none is rejected. The start and stop timestamps are
        /// identical, and the sample count is 10, unlike the 296 reported by the full info
        /// commands.
        /// </summary>
        public OperationResult_t SendGetFileRecordInfoCompactCmd(uint u32NodeIndex, uint u32RequestedFileIndex, LibraryBlockingMode blokingMode, ref CompactFileInfo fileInfo)
        {
            // New SystemCalendar values replace the caller's whole sub-structs, so no earlier
            // field survives.
            fileInfo.cStartTimeStamp = new SystemCalendar()
            {
                u16Milliseconds = 0,
                u8Seconds = 0,
                u8Minutes = 0,
                u8Hours = 7,
                u8Days = 17,
                u8Weekday = 5,
                u8Months = 5,
                u8Years = 119
            };
            // The same 7:00 value as the start, so the record has no span.
            fileInfo.cStopTimeStamp = new SystemCalendar()
            {
                u16Milliseconds = 0,
                u8Seconds = 0,
                u8Minutes = 0,
                u8Hours = 7,
                u8Days = 17,
                u8Weekday = 5,
                u8Months = 5,
                u8Years = 119,
            };
            // Ten samples, not the 296 used by the full and slim info replies.
            fileInfo.u64SampleCount = 10;
            // Unlike the full info commands, this also sets u32multifileCounter, to zero.
            fileInfo.cFileMarker = new FileMarkerInfo_t()
            {
                u32multifileCounter = 0,
                u32startNodeID = 0,
                u32rawTimeStamp = 0,
                u8Spare0 = 0,
                u8Spare1 = 0,
                u8Spare2 = 0,
            };
            return new OperationResult_t()
            {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK
            };
        }

        /// <summary>
        /// Copies the three fields into the one stored TM1 configuration. The node index is not
        /// used, so the value applies to every node.
        /// </summary>
        public OperationResult_t SendSetNodeConfigurationTM1Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, NodeUserConfigurationParameters_TM1_t cNodeCfg)
        {
            // The initial upload period of 10 stays in place until this setter runs.
            cTM1NodeConfig.u32UploadPeriod = cNodeCfg.u32UploadPeriod;
            cTM1NodeConfig.u8SaveDistributedFiles = cNodeCfg.u8SaveDistributedFiles;
            cTM1NodeConfig.u8Spare1 = cNodeCfg.u8Spare1;
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Returns the stored TM1 fields. Before any set, these are the initial values 10, 1 and 1.
        /// </summary>
        public OperationResult_t SendGetNodeConfigurationTM1Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeUserConfigurationParameters_TM1_t cNodeCfg)
        {
            // Only these three fields are written. Other fields of the caller's struct are left as
            // they were.
            cNodeCfg.u32UploadPeriod = cTM1NodeConfig.u32UploadPeriod;
            cNodeCfg.u8SaveDistributedFiles = cTM1NodeConfig.u8SaveDistributedFiles;
            cNodeCfg.u8Spare1 = cTM1NodeConfig.u8Spare1;
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Produces the same reply as SendGetNodeStatusCmd, and shares the same erasing counter
        /// with it. Calling the two in turn therefore moves the percentage by 10 on each call.
        /// </summary>
        public OperationResult_t SendGetNodeStatusAS4Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeStatus_AS4_t pcNodeStatusInfo)
        {
            pcNodeStatusInfo.eNodeStatus = NodeStatus_t.NODE_STATUS_IDLE;
            pcNodeStatusInfo.u8InternalBatteryPercentage = 100;
            pcNodeStatusInfo.cMemoryInfo.u32FreeMemory = 512;
            pcNodeStatusInfo.cMemoryInfo.u32TotalMemorySize = 1024;
            pcNodeStatusInfo.cMemoryInfo.u32UsedMemory = 512;
            pcNodeStatusInfo.cMemoryInfo.u32UsedFileRecordCount = 3;
            pcNodeStatusInfo.cMemoryInfo.u32MaxFileRecordCount = 100;
            // Same step as the other status commands: plus 10, wrapping to 0 after 100.
            u8ErasingPercentage = (byte)((u8ErasingPercentage + 10) % (100 + 10));
            pcNodeStatusInfo.cMemoryInfo.u8ErasingPercentage = u8ErasingPercentage;

            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK };
        }

        /// <summary>
        /// Reports idle and full battery only. Memory figures are not filled in for TM1.
        /// </summary>
        public OperationResult_t SendGetNodeStatusTM1Cmd(uint u32NodeIndex, LibraryBlockingMode eBlockingMode, ref NodeStatus_TM1_t pcNodeStatusInfo)
        {
            pcNodeStatusInfo.eNodeStatus = NodeStatus_t.NODE_STATUS_IDLE;
            pcNodeStatusInfo.u8InternalBatteryPercentage = 100;
            // Advances the shared counter without reporting it, so a later AS4 status reply shows
            // a value 10 higher than it would otherwise.
            u8ErasingPercentage = (byte)((u8ErasingPercentage + 10) % (100 + 10));
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// No upload state is kept. The TM1 status stays idle.
        /// </summary>
        public OperationResult_t SendStartUploadCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Reports success and changes no state.
        /// </summary>
        public OperationResult_t SendStopUploadCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }

        /// <summary>
        /// Reports success with no effect on any node.
        /// </summary>
        public OperationResult_t SendNodeIdentifyCmd(uint u32NodeIndex, LibraryBlockingMode blokingMode)
        {
            return new OperationResult_t() {
                eComunicationOpReturnCode = OpComunicationReturnCode.OP_EXE_OK,
                eGenericMsgResponseCode = GenericMsgResponseCode.RESP_OK};
        }
    }
}
