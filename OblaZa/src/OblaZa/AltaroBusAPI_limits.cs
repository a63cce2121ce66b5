using System;
using System.Runtime.InteropServices;

namespace OblaZa
{
    public static partial class AltaroBusAPI
    {
        #region AltaroBus communication protocol constant definition
        /// <summary>
        /// Structure that stores the system calendar.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SystemCalendar
        {
            /// <summary>
            /// Millisecond: 0-999
            /// </summary>
            public ushort u16Milliseconds;
            /// <summary>
            /// Seconds: 0-59
            /// </summary>
            public byte u8Seconds;
            /// <summary>
            /// Minutes: 0-59
            /// </summary>
            public byte u8Minutes;
            /// <summary>
            /// Hours: 0-23
            /// </summary>
            public byte u8Hours;
            /// <summary>
            /// Day: 1-31
            /// </summary>
            public byte u8Days;
            /// <summary>
            /// Weekday: 1(Monday)-7
            /// </summary>
            public byte u8Weekday;
            /// <summary>
            /// Months: 1-12
            /// </summary>
            public byte u8Months;
            /// <summary>
            /// Years (actual: 2000 + value): 0-99
            /// </summary>
            public byte u8Years;
        };

        /// <summary>
        /// Input channel index.
        /// </summary>
        public enum InputChannelIndex : byte
        {
            /// <summary>
            /// IN_CH_UNDEFINED
            /// </summary>
            IN_CH_UNDEFINED = 0x00,
            /// <summary>
            /// Cannel 1 input
            /// </summary>
            IN_CH1 = 0x01,
            /// <summary>
            /// Cannel 2 input
            /// </summary>
            IN_CH2 = 0x02,
            /// <summary>
            /// Cannel 3 input
            /// </summary>
            IN_CH3 = 0x03,
            /// <summary>
            /// Cannel 4 input
            /// </summary>
            IN_CH4 = 0x04
        };

        /// <summary>
        /// Firmware version of the node. 
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FwVersion
        {
            /// <summary>
            /// x.0.0
            /// </summary>
            public ushort u16Major;
            /// <summary>
            /// 0.x.0
            /// </summary>
            public ushort u16Minor;
            /// <summary>
            /// 0.0.x
            /// </summary>
            public ushort u16Revision;
            /// <summary>
            /// x.x.0
            /// </summary>
            public ushort u16Compatibility;
        };

        /// <summary>
        /// File marker info struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FileMarkerInfo_t
        { 
            /// <summary>
            /// RAW stamp
            /// </summary>
            public UInt32 u32rawTimeStamp;    

            /// <summary>
            /// Starting node ID
            /// </summary>
            public UInt32 u32startNodeID;     

            /// <summary>
            /// File counter
            /// </summary>
            public UInt32 u32multifileCounter; 
            
            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare0;
            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare1;
            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare2;
        };

        /// <summary>
        /// Altaro bus node payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NodeStatus_AS4_t
        {
            /// <summary>
            /// Node status
            /// </summary>
            public NodeStatus_t eNodeStatus;

            /// <summary>
            /// Internal battery percentage
            /// </summary>
            public byte u8InternalBatteryPercentage;

            /// <summary>
            /// Mempory status info
            /// </summary>
            public MemoryInfo_t cMemoryInfo;

        }
        /// <summary>
        /// Altaro bus node payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NodeStatus_TM1_t
        {
            /// <summary>
            /// Node status
            /// </summary>
            public NodeStatus_t eNodeStatus;

            /// <summary>
            /// Internal battery percentage
            /// </summary>
            public byte u8InternalBatteryPercentage;
            
        }

        /// <summary>
        /// Custom electrical type.
        /// </summary>
        public enum CustomSensorElectricalType_t : byte
        {
            ///<summary>
            ///EL_VOLTAGE
            ///</summary>
            EL_VOLTAGE = 0x01,
            ///<summary>
            ///EL_CURRENT
            ///</summary>
            EL_CURRENT = 0x02,
            ///<summary>
            ///EL_DISPLACEMENT
            ///</summary>
            EL_DISPLACEMENT = 0x03
        };

        /// <summary>
        /// Custom sensor configuration struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CustomSensorConfiguration_t
        {
            /// <summary>
            /// Electrical type
            /// </summary>
            public CustomSensorElectricalType_t eElectricalType;
            /// <summary>
            /// Physical value A
            /// </summary>
            public CustomCalibrationPoint_t CustomCalibrationPointA;
            /// <summary>
            /// Physical value B
            /// </summary>
            public CustomCalibrationPoint_t CustomCalibrationPointB;
            /// <summary>
            /// Displacement sensor physical length
            /// </summary>
            public float f32CustomDisplacementSensorLength;
            /// <summary>
            /// Must be "CH1"
            /// </summary>
            public byte s8UdmString_ch0;
            /// <summary>
            /// Must be "CH2"
            /// </summary>
            public byte s8UdmString_ch1;
            /// <summary>
            /// Must be "CH3"
            /// </summary>
            public byte s8UdmString_ch2;
            /// <summary>
            /// Must be "CH4"
            /// </summary>
            public byte s8UdmString_ch3;
            /// <summary>
            /// Must be "MU"
            /// </summary>
            public byte s8UdmString_ch4;
        };

        /// <summary>
        /// Altaro bus node payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NodeUserConfigurationParameters_TM1_t
        {
            /// <summary>
            /// This leading byte shifts every later field. With Pack = 1, u32UploadPeriod sits at
            /// offset 1, and the whole struct is 1 + 4 + 1 + 1 + 1 + 5 = 13 bytes.
            /// </summary>
            public byte u8Spare00;

            /// <summary>
            /// Scheduled log upload period
            /// </summary>
            public uint u32UploadPeriod;
            /// <summary>
            /// Scheduled log upload period unit of measurement
            /// </summary>
            public PeriodUnit_t eUploadPeriodUnit;
            /// <summary>
            /// Telemeasure8, scheduled upload automatic termination.
            /// If u8ScheduledUploadInfinitePeriodEnabled==TRUE &&  
            /// u8ScheduledUploadTerminationEnabled==TRUE:
            /// The scheduled upload ends when the memory has all its records transferred (this is the default behavior of the system). 
            /// If u8ScheduledUploadInfinitePeriodEnabled==TRUE &&  
            /// u8ScheduledUploadTerminationEnabled==FALSE:
            /// The scheduled upload does not terminate.
            /// </summary>
            public byte u8TerminationEnabled;

            /// <summary>
            /// At the next upload performed 
            /// If u8DistributedFilesEnabled==FALSE, only one file is created on the clouds. 
            /// If u8DistributedFilesEnabled==TRUE, the data is sent as follows: each file stored in memory has an ID number and they all share a name that ends with an identification number (for example YYYYYYYYYY_0001, YYYYYYYYYY_0002, YYYYYYYYY _0003 for three multifiles created on the cloud).
            /// </summary>
            public byte u8SaveDistributedFiles;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare0;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare1;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare2;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare3;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare4;

        }
        /// <summary>
        /// Altaro bus node payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NodeUserConfigurationParameters_AS4_t
        {
            /// <summary>
            /// Multifile feature enable/disable flag.
            /// </summary>
            public byte u8MultifileEnabled;
            /// <summary>
            /// Multifile creation period
            /// </summary>
            public uint u32MultifilePeriod;
            /// <summary>
            /// Multifile creation period unit <see cref="PeriodUnit_t"/>
            /// </summary>
            public PeriodUnit_t eMultifilePeriodUnit;

            /// <summary>
            /// Automatic termination enable/disable flag.
            /// </summary>
            public byte u8TerminationEnabled;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare0;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare1;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare2;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare3;

            /// <summary>
            /// Spare
            /// </summary>
            public byte u8Spare4;

        };

        /// <summary>
        /// Period unit.
        /// </summary>
        public enum PeriodUnit_t : byte
        {
            ///<summary>
            ///PERIOD_MIN
            ///</summary>
            PERIOD_MIN = 0x01,
            ///<summary>
            ///PERIOD_HOUR
            ///</summary>
            PERIOD_HOUR = 0x02
        };

        /// <summary>
        /// Recipient notify configuration
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RecipientNotifyConfiguration_t
        {
            /// <summary>
            /// Phone number
            /// </summary>
            public UInt64 u64PhoneNumber;
            /// <summary>
            /// Notify upload done enable/disable flag
            /// </summary>
            public byte u8NotifyUploadDone;

            /// <summary>
            /// Notify upload fail enable/disable flag
            /// </summary>
            public byte u8NotifyUploadFail;
        };

        #endregion
    }
}
