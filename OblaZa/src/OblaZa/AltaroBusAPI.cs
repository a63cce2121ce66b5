using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OblaZa
{
    public static partial class AltaroBusAPI
    {
        #region AltaroBus library version
        // Structure to get the Altaro Bus library version
        /// <summary>
        /// Altaro Bus library version.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct  AltaroBusVersion
        {
            /// <summary>
            /// Major version
            /// </summary>
            public uint u32Major;
            /// <summary>
            /// Minor version
            /// </summary>
            public uint u32Minor;
            /// <summary>
            /// Build number
            /// </summary>
            public uint u32Build;
            /// <summary>
            /// Revision number
            /// </summary>
            public uint u32Revision;
        };

        /// <summary>
        /// Get the BusApi DLL version.
        /// </summary>
        /// <returns><see cref="AltaroBusVersion"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern AltaroBusVersion GetOblaZa_x86_Version();

        /// <summary>
        /// Get the OblaZa.net DLL version.
        /// </summary>
        /// <returns><see cref="AltaroBusVersion"/></returns>
        public static AltaroBusVersion GetOblaZa_net_Version()
        {
            // Every field must be assigned before the struct is returned, because the local is not
            // otherwise initialized.
            AltaroBusVersion version;
            // The values come from this managed assembly's own version. They are separate from the
            // native DLL version returned by GetOblaZa_x86_Version.
            Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            version.u32Major = Convert.ToUInt32(assemblyVersion.Major);
            version.u32Minor = Convert.ToUInt32(assemblyVersion.Minor);
            version.u32Build = Convert.ToUInt32(assemblyVersion.Build);
            version.u32Revision = Convert.ToUInt32(assemblyVersion.Revision);
            return version;
        }
        #endregion


        #region AltaroBus messages

        // Generic return struct
        /// <summary>
        /// Operation communication return code.
        /// </summary>
        public enum OpComunicationReturnCode: uint
        {
            /// <summary>
            /// Operation executed succesfully
            /// </summary>
            OP_EXE_OK = 0x0001,
            /// <summary>
            /// State machine is not in idle prior to require a command
            /// </summary>
            OP_SM_NOT_IDLE = 0x0F01,
            /// <summary>
            /// Timeout occurs
            /// </summary>
            OP_TIMEOUT = 0x0F02,
            /// <summary>
            /// No response to command
            /// </summary>
            OP_NO_VALID_RESPONSE = 0x0F03,
            /// <summary>
            /// Sent command parameters issue
            /// </summary>
            OP_WRONG_PARAMETERS = 0x0F04,
            /// <summary>
            /// An undefined error has occured
            /// </summary>
            OP_UNDEFINED_ERROR = 0xFFFF
        };

        /// <summary>
        /// Generic response message code.
        /// </summary>
        public enum GenericMsgResponseCode:uint
        {
            ///<summary>
            ///RESP_UNDEFINED
            ///</summary>
            RESP_UNDEFINED = 0x00000000,
            ///<summary>
            ///Operation executed succesfully
            ///</summary>
            RESP_OK = 0x00000001,
            ///<summary>
            ///Wrong Node ID
            ///</summary>
            RESP_ERR_WRONG_NODE_ID = 0x00000002,
            ///<summary>
            ///ACQ running issue
            ///</summary>
            RESP_ERR_ACQ_RUNNING = 0x00000003,
            ///<summary>
            ///Wrong parameter
            ///</summary>
            RESP_WRONG_PARAM = 0x00000004,
            ///<summary>
            ///File not found
            ///</summary>
            RESP_FILE_NOT_FOUND = 0x00000005,
            ///<summary>
            ///Data record not found
            ///</summary>
            RESP_DATA_RECORD_NOT_FOUND = 0x00000006,
            ///<summary>
            ///ERR_ERASING
            ///</summary>
            RESP_ERR_ERASING = 0x00000007,
            ///<summary>
            ///RESP_ERR_ACQ_IDLE
            ///</summary>
            RESP_ERR_ACQ_IDLE = 0x00000008,
            ///<summary>
            ///RESP_ERR_RECOVERING
            ///</summary>
            RESP_ERR_RECOVERING = 0x00000009,
            ///<summary>
            ///RESP_ERR_MEMORY_FULL
            ///</summary>
            RESP_ERR_MEMORY_FULL = 0x0000000A,
            ///<summary>
            ///RESP_UNSUPPORTED_COMMAND
            ///</summary>
            RESP_UNSUPPORTED_COMMAND = 0XF001,
        };

        /// <summary>
        /// Result of an operation sent to a node.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct OperationResult_t
        {
            /// <summary>
            /// Operation fault flag
            /// </summary>
            public byte boOperationFault;
            /// <summary>
            /// Communication return code <see cref="OpComunicationReturnCode"/>
            /// </summary>
            public OpComunicationReturnCode eComunicationOpReturnCode;
            /// <summary>
            /// Response message code <see cref="GenericMsgResponseCode"/>
            /// </summary>
            public GenericMsgResponseCode eGenericMsgResponseCode;
        };

        /// <summary>
        /// Return the unit for the selected channel preset.
        /// </summary>
        /// <param name="preset">Channel configuration preset</param>
        /// <returns>Unit string</returns>
        public static string GetUnitForSelectedPreset(byte preset)
        {
            // Every preset value, known or not, yields the same string. The preset argument is
            // never read.
            return "ox";
        }


        /// <summary>
        /// Definition of the structure to manage the old Node Info retrieved from a AltaroBus Node.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct NodeInfo
        {
            /// <summary>
            /// Part Number min 5 discharge, max 15 char + '\0' end string terminator
            /// </summary>
            public fixed byte s8PartNumber[15];
            /// <summary>
            /// Serial number
            /// </summary>
            public fixed byte s8SerialNumber[15];
            /// <summary>
            /// Node name min 5 discharge, max 15 char + '\0' end string terminator
            /// </summary>
            public fixed byte s8Name[15];
            /// <summary>
            /// Unique ID
            /// </summary>
            public uint u32UniqueID;
            /// <summary>
            /// HW version
            /// </summary>
            public ushort u16HwVer;
            /// <summary>
            /// HW config
            /// </summary>
            public byte u8HwCfg;
            /// <summary>
            /// FW version
            /// </summary>
            public FwVersion cFwVer;
            /// <summary>
            /// Channel count
            /// </summary>
            public byte u8ChannelCount;
            /// <summary>
            /// IMEI string
            /// </summary>
            public fixed byte s8IMEI[20];
        };

        /// <summary>
        /// Channel configuration preset.
        /// </summary>
        public enum ChannelCfgPreset_t : byte
        {
            /// <summary>
            /// CFG_CUSTOM
            /// </summary>
            CFG_CUSTOM = 0x01,
            /// <summary>
            /// CFG_LINEAR_POSITION_25MM
            /// </summary>
            CFG_LINEAR_POSITION_25MM = 0x02,
            /// <summary>
            /// CFG_LINEAR_POSITION_50MM
            /// </summary>
            CFG_LINEAR_POSITION_50MM = 0x03,
            /// <summary>
            /// CFG_LINEAR_POSITION_100MM
            /// </summary>
            CFG_LINEAR_POSITION_100MM = 0x04,
            /// <summary>
            /// CFG_PT100
            /// </summary>
            CFG_PT100 = 0x05,
            /// <summary>
            /// CFG_RION_HCA520T_5V1
            /// </summary>
            CFG_RION_HCA520T_5V1 = 0x06,
            /// <summary>
            /// CFG_4_20MA
            /// </summary>
            CFG_4_20MA = 0x07,
            /// <summary>
            /// CFG_RESISTOR
            /// </summary>
            CFG_RESISTOR = 0x08,
            /// <summary>
            /// CFG_ALTARO_RHT_T
            /// </summary>
            CFG_ALTARO_RHT_T = 0x09,
            /// <summary>
            /// CFG_ALTARO_RHT_RH
            /// </summary>
            CFG_ALTARO_RHT_RH = 0x0A,
        };

        /// <summary>
        /// Channel working mode.
        /// </summary>
        public enum ChannelMode_t : byte
        {
            /// <summary>
            /// Values start at 1, so a zero-filled ChannelConfiguration_t holds no valid mode.
            /// </summary>
            CH_MODE_DISABLED = 0x01, 
            CH_MODE_VOLT1 = 0x02,
            CH_MODE_VOLT2 = 0x03,
            CH_MODE_IEXEC = 0x04,
            CH_MODE_SHUNT = 0x05,
        };

        /// <summary>
        /// Output unit for sampling frequency
        /// </summary>
        public enum SamplingUnit_t : byte
        {
            /// <summary>
            /// Values start at 1, so a zero-filled unit byte is not a member of this enum.
            /// </summary>
            SAMPLING_HZ = 0x01,
            SAMPLING_MS = 0x02,
            SAMPLING_S = 0x03,
            SAMPLING_MIN = 0x04,
            SAMPLING_HOUR = 0x05,
        };

        /// <summary>
        /// Channel configuration.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ChannelConfiguration_t
        {
            /// <summary>
            /// Channel index in the range <see cref="InputChannelIndex"/>
            /// </summary>
            public byte eChannelIndex;
            /// <summary>
            /// Enable/Disable channel mask
            /// </summary>
            public byte u8IsEnabled;
            /// <summary>
            /// Channel configuration preset out of <see cref="ChannelCfgPreset_t"/>
            /// </summary>
            public ChannelCfgPreset_t eCfgPreset;
            /// <summary>
            /// Mode of the channel out of <see cref="ChannelMode_t"/>
            /// </summary>
            public ChannelMode_t eMode;
            /// <summary>
            /// Sensor power supply enabled/disabled
            /// </summary>
            public byte u8SensorsPowerSupplyEnabled;
            /// <summary>
            /// Low frequency sampling period
            /// </summary>
            public UInt64 u64LowFrequencySamplingPeriod;
            /// <summary>
            /// Low frequency sampling frequency output unit <see cref="SamplingUnit_t"/>
            /// </summary>
            public SamplingUnit_t eLowFrequencySamplingUnit;
            /// <summary>
            /// High frequency sampling period
            /// </summary>
            public UInt64 u64HighFrequencySamplingPeriod;
            /// <summary>
            /// High frequency sampling frequency output unit <see cref="SamplingUnit_t"/>
            /// </summary>
            public SamplingUnit_t eHighFrequencySamplingUnit;
            /// <summary>
            /// Relative threshold max scaled value
            /// </summary>
            public float f32RelativeThresholdMax;
            /// <summary>
            /// Relative threshold min scaled value
            /// </summary>
            public float f32RelativeThresholdMin;
            /// <summary>
            /// Absolute threshold max scaled value
            /// </summary>
            public float f32AbsoluteThresholdMax;
            /// <summary>
            /// Absolute threshold min scaled value
            /// </summary>
            public float f32AbsoluteThresholdMin;
            /// <summary>
            /// Pre-trigger storage time in ms
            /// </summary>
            public UInt32 u32PreTriggerStorageTime;
            /// <summary>
            /// Post-trigger storage time in ms
            /// </summary>
            public UInt32 u32PostTriggerStorageTime;
            /// <summary>
            /// Sensor value inverting flag
            /// </summary>
            public byte u8SensorValueIsInverted;
            /// <summary>
            /// Custom sensor configuration
            /// </summary>
            public CustomSensorConfiguration_t cCustomSensorCfg;
            /// <summary>
            /// Zero value (sensor raw format)
            /// </summary>
            public UInt32 u32zeroValue;
            /// <summary>
            /// Relative threshold max enable/disable
            /// </summary>
            public byte u8RelativeThresholdMaxEnabled;
            /// <summary>
            /// Relative threshold min enable/disable
            /// </summary>
            public byte u8RelativeThresholdMinEnabled;
            /// <summary>
            /// Absolute threshold max enable/disable
            /// </summary>
            public byte u8AbsoluteThresholdMaxEnabled;
            /// <summary>
            /// Absolute threshold min enable/disable
            /// </summary>
            public byte u8AbsoluteThresholdMinEnabled;

            /// <summary>
            /// The spare bytes are part of the packed layout the native side expects. With Pack = 1
            /// the struct is 5 + 8 + 1 + 8 + 1 + 16 + 8 + 1 + 26 (custom sensor config: 1 + 8 + 8 +
            /// 4 + 5) + 4 + 4 + 4 spares = 86 bytes. Removing any field changes that size.
            /// </summary>
            public byte u8Spare0;
            /// <summary>
            /// Kept only so that the byte offsets of the struct stay unchanged.
            /// </summary>
            public byte u8Spare1;
            /// <summary>
            /// Kept only so that the byte offsets of the struct stay unchanged.
            /// </summary>
            public byte u8Spare2;
            /// <summary>
            /// The last byte of the 86-byte layout. FileInfo embeds four of these structs back to
            /// back, so the size matters there too.
            /// </summary>
            public byte u8Spare3;
        };

        /// <summary>
        /// Altaro bus file information/
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FileInfo
        {
            /// <summary>
            /// Acquisition start timestamp
            /// </summary>
            public SystemCalendar cStartTimeStamp;
            /// <summary>
            /// Last sample timestamp
            /// </summary>
            public SystemCalendar cStopTimeStamp;
            /// <summary>
            /// Channel1 configuration
            /// </summary>
            public ChannelConfiguration_t cChannelConfiguration_1;
            /// <summary>
            /// Channel2 configuration
            /// </summary>
            public ChannelConfiguration_t cChannelConfiguration_2;
            /// <summary>
            /// Channel3 configuration
            /// </summary>
            public ChannelConfiguration_t cChannelConfiguration_3;
            /// <summary>
            /// Channel4 configuration
            /// </summary>
            public ChannelConfiguration_t cChannelConfiguration_4;
            /// <summary>
            /// Sample count
            /// </summary>
            public UInt64 u64SampleCount;
            /// <summary>
            /// File marker
            /// </summary>
            public FileMarkerInfo_t cFileMarker;
        };

        /// <summary>
        /// Altaro Bus file content data record extended.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FileContentDataRecordExtended
        {
            /// <summary>
            /// Input channel index
            /// </summary>
            public InputChannelIndex eChannelIndex;
            /// <summary>
            /// Sample value
            /// </summary>
            public UInt32 u32SampleValue;
        };

        /// <summary>
        /// Altaro Bus diagnostic structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DiagnosticStruct
        {
            /// <summary>
            /// Internal battery voltage [v]
            /// </summary>
            public float fInternalBatteryVoltage;
            /// <summary>
            /// Internal battery percentage
            /// </summary>
            public byte u8InternalBatteryPercentage;
            /// <summary>
            /// Status of the USB power
            /// </summary>
            public byte u8USBpowerStatus;
            /// <summary>
            /// Status of the AUX power
            /// </summary>
            public byte u8AUXpowerStatus;
            /// <summary>
            /// Internal -2.5V power lane [v]
            /// </summary>
            public float fInternal_2V5_negative_volt;
            /// <summary>
            /// Internal +2.5V power lane [v]
            /// </summary>
            public float fInternal_2V5_positive_volt;
            /// <summary>
            /// Aux input voltage [v]
            /// </summary>
            public float fExternalAUX_volt;
            /// <summary>
            /// Internal +5V power lane with the Aux input as input [v]
            /// </summary>
            public float fInternal_5V_AUX_volt;
            /// <summary>
            /// Internal +10V power lane with the Aux input as input [v]
            /// </summary>
            public float fInternal_10V_volt;
        };
        
        /// <summary>
        /// Start the acquisition of the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="cFileMarker"><see cref="FileMarkerInfo_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendStartAcquisitionCmd(uint u32NodeIndex,
            FileMarkerInfo_t cFileMarker,
            AltaroBusProtocol.LibraryBlockingMode blokingMode);

        /// <summary>
        /// Stop the acquisition of the selected node.    
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendStopAcquisitionCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode blokingMode);

        /// <summary>
        /// Get the count of the files (multifiles) stored in the Node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <param name="u32FileRecordCount">Number of files (multifiles) stored in the Node</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetFileRecordCountCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode blokingMode,
            ref UInt32 u32FileRecordCount);

        /// <summary>
        /// Get the info of the file selected, for one of the multifile line of the Node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="u32RequestedFileIndex">Index of the requested file(multifile)</param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <param name="fileInfo"><see cref="FileInfo"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetFileRecordInfoCmd(uint u32NodeIndex,
            UInt32 u32RequestedFileIndex,
            AltaroBusProtocol.LibraryBlockingMode blokingMode,
            ref FileInfo fileInfo);
            
        /// <summary>
        /// Get the content of the file selected, for one of the multifiles of the Node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="u32RequestedFileIndex">Index of the requested file(multifile)</param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <param name="fileContentRecord"><see cref="FileContentDataRecordExtended"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetFileRecordContentCmd(uint u32NodeIndex,
            UInt32 u32RequestedFileIndex,
            UInt64 ContentRecordStartIndex,
            byte ContentRecordReadCount,
            AltaroBusProtocol.LibraryBlockingMode blokingMode,
            [Out] FileContentDataRecordExtended[] fileContentRecord);

        /// <summary>
        /// Erase the data memory logs of the Node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendEraseDataMemoryCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode blokingMode);

        /// <summary>
        /// Ping(Think active) the selected node.    
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendNopCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode blokingMode);

        /// <summary>
        /// Get the info of the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <param name="nodeInfo"><see cref="NodeInfo"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetNodeInfoCmd(uint u32NodeIndex, 
            AltaroBusProtocol.LibraryBlockingMode blokingMode,
            ref NodeInfo nodeInfo);

        /// <summary>
        /// Start the Fw update in the selected node, it will reset in bootloader forever.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendStartLegacyFwUpdate(uint u32NodeIndex, 
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode);

        /// <summary>
        /// Set Date/Time to the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="cNewSystemCalendar"><see cref="SystemCalendar"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendSetDateTime(uint u32NodeIndex, 
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            SystemCalendar cNewSystemCalendar);

        /// <summary>
        /// Get Date/Time from the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="requestedSystemCalendar"><see cref="SystemCalendar"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetDateTime(uint u32NodeIndex, 
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            ref SystemCalendar requestedSystemCalendar);


        /// <summary>
        /// Get the diagnostic from the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <param name="pcDiagnosticStruct"><see cref="DiagnosticStruct"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetNodeDiagnosticCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode blokingMode,
            ref DiagnosticStruct pcDiagnosticStruct);

        /// <summary>
        /// Reset the factory configuration of the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendResetFactoryConfigurationCmd(uint u32NodeIndex, 
            AltaroBusProtocol.LibraryBlockingMode blokingMode);

        /// <summary>
        /// Set the name string in the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="pu8NewNameString">Name string to set</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendSetNodeNameStringCmd(uint u32NodeIndex, 
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode, 
            [Out]byte[] pu8NewNameString);

        /// <summary>
        /// Get the count of nodes connected to the master node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="u8NodeCount">Node count</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetSystemNodeCountCmd(uint u32NodeIndex, 
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode, 
            ref byte u8NodeCount);

        /// <summary>
        /// Get the list of nodes connected (nodeIDs) to the master node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="u8NodeCount">Node count</param>
        /// <param name="u32NodeIDList">List of nodes id string for each node connected to the master</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetSystemNodeListCmd(uint u32NodeIndex, 
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            byte u8NodeCount,
            [In] UInt32[] u32NodeIDList);

        /// <summary>
        /// Set the serial number string that represent the node serial number.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="pu8NewSerialNumberString">New serial number string</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendSetNodeSerialNumberStringCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            [In] byte[] pu8NewSerialNumberString);

        /// <summary>
        /// Identify node. The led blinks only for 10 seconds and 
        /// then turn off automatially.    
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendNodeIdentifyCmd(uint u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode eBlockingMode);

        /// <summary>
        /// Set channel configuration.    
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="cChannelCfg"><see cref="ChannelConfiguration_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendSetChannelConfigurationCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            ChannelConfiguration_t cChannelCfg);

        /// <summary>
        /// Get channel configuration.    
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="u8ChannelIndex">Channel index</param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="ChannelCfg"><see cref="ChannelConfiguration_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetChannelConfigurationCmd(uint u32NodeIndex,
            byte u8ChannelIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            ref ChannelConfiguration_t ChannelCfg);

        /// <summary>
        /// Set channel name string.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="channelIndex">Channel index</param>
        /// <param name="pu8NewNameString">name string to set</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendSetChannelNameStringCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            byte channelIndex,
            [Out] byte[] pu8NewNameString);
        /// <summary>
        /// Get channel name string.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="channelIndex"></param>
        /// <param name="pu8ChannelName"></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetChannelNameStringCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            byte channelIndex,
            [In] byte[] pu8ChannelName);

        /// <summary>
        /// This function affects sensor reading, changing the zero value with the current sensor reading.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="u8ChannelIndex">Channel index</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendSetZeroCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            byte u8ChannelIndex);

        /// <summary>
        /// This function restores the previous stored zero reference.    
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="u8ChannelIndex">Channel index</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendRemoveZeroCmd(uint u32NodeIndex,
               AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
               byte u8ChannelIndex);

        /// <summary>
        /// This function sends one singe message that contains the last background record.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="u32LastBackgroundRecord">Array of last background record, 4 elements for 4 channels</param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetLastValuesCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            [In] UInt32[] u32LastBackgroundRecord);

        /// <summary>
        /// Compact file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CompactFileInfo
        {
            /// <summary>
            /// Global acquisition start timestamp
            /// </summary>
            public SystemCalendar cStartTimeStamp;
            /// <summary>
            /// Global Last sample timestamp
            /// </summary>
            public SystemCalendar cStopTimeStamp;
            /// <summary>
            /// Sample count
            /// </summary>
            public UInt64 u64SampleCount;
            /// <summary>
            /// File marker <see cref="FileMarkerInfo_t"/>
            /// </summary>
            public FileMarkerInfo_t cFileMarker;
        };

        /// <summary>
        /// Get the compact info of the file selected, for one single line file, even multifiles compact into one single file.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="u32RequestedFileIndex">Index of the requested file(multifile compact)</param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <param name="compactFileInfo"><see cref="CompactFileInfo"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetFileRecordCompactInfoCmd(uint u32NodeIndex,
            UInt32 u32RequestedFileIndex,
            AltaroBusProtocol.LibraryBlockingMode blokingMode,
            ref CompactFileInfo compactFileInfo);

        /// <summary>
        /// Memory info structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MemoryInfo_t
        {
            /// <summary>
            /// Total memory
            /// </summary>
            public UInt32 u32TotalMemorySize;
            /// <summary>
            /// Used memory
            /// </summary>
            public UInt32 u32UsedMemory;
            /// <summary>
            /// Free memory
            /// </summary>
            public UInt32 u32FreeMemory;
            /// <summary>
            /// Erasing percentage ratio
            /// </summary>
            public byte u8ErasingPercentage;
            /// <summary>
            /// Used file record count
            /// </summary>
            public UInt32 u32UsedFileRecordCount;
            /// <summary>
            /// Max file record count 
            /// </summary>
            public UInt32 u32MaxFileRecordCount;
        };

        /// <summary>
        /// Get the memory status info.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="pcMemoryInfo_t"><see cref="MemoryInfo_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetMemoryStatusCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            ref MemoryInfo_t pcMemoryInfo_t);
 
        #region Configuration specific for all devices
        /// <summary>
        /// Node status.
        /// </summary>
        public enum NodeStatus_t : byte
        {
            /// <summary>
            /// NODE_STATUS_UNDEFINED
            /// </summary>
            NODE_STATUS_UNDEFINED = 0x00,
            /// <summary>
            /// NODE_STATUS_IDLE
            /// </summary>
            NODE_STATUS_IDLE = 0x01,
            /// <summary>
            /// NODE_STATUS_RUNNING
            /// </summary>
            NODE_STATUS_RUNNING = 0x02,
            /// <summary>
            /// NODE_STATUS_ERASING
            /// </summary>
            NODE_STATUS_ERASING = 0x03,
            /// <summary>
            /// NODE_STATUS_RECOVERING
            /// </summary>
            NODE_STATUS_RECOVERING = 0x04,
            /// <summary>
            /// NODE_STATUS_MEMORY_FULL
            /// </summary>
            NODE_STATUS_MEMORY_FULL = 0x05,
        };
        #endregion
      
        #endregion

    }
}
