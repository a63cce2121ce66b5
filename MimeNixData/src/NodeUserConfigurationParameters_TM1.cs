/*
 * Holds the periodic-upload node options for binding and converts them to and from
 * NodeUserConfigurationParameters_TM1_t. All five setters raise change notifications. Both
 * conversions build their result with an object initializer. Both carry the upload flag in the
 * structure's spare slot rather than in a field of its own, so the two conversions must stay
 * paired.
 */
using static OblaZa.AltaroBusAPI;
using System;
using GalaSoft.MvvmLight;

namespace MimeNix.Data
{
    /// <summary>
    /// Bindable node options: periodic upload with its period and unit, saving of distributed
    /// files, and a termination flag.
    /// </summary>
    public class NodeUserConfigurationParameters_TM1 : ObservableObject
    {
        /// <summary>
        /// Both conversions assign these without casts in each direction, so the structure fields
        /// have the same types, and values round-trip exactly.
        /// </summary>
        private byte u8UploadEnabled;
        private UInt32 u32UploadPeriod;
        private byte u8SaveDistributedFiles;
        private byte u8TerminationEnabled;
        private PeriodUnit_t eUploadPeriodUnit;

        public byte U8UploadEnabled
        {
            get => u8UploadEnabled;
            set
            {
                u8UploadEnabled = value;
                RaisePropertyChanged("U8UploadEnabled");
            }
        }
        /// <summary>
        /// Both conversions copy this together with EUploadPeriodUnit, so the number and its unit
        /// always travel as a pair.
        /// </summary>
        public uint U32UploadPeriod
        {
            get => u32UploadPeriod;
            set
            {
                u32UploadPeriod = value;
                RaisePropertyChanged("U32UploadPeriod");
            }
        }
        public byte U8SaveDistributedFiles
        {
            get => u8SaveDistributedFiles;
            set
            {
                u8SaveDistributedFiles = value;
                RaisePropertyChanged("U8SaveDistributedFiles");
            }
        }
        public byte U8TerminationEnabled
        {
            get => u8TerminationEnabled;
            set
            {
                u8TerminationEnabled = value;
                RaisePropertyChanged("U8TerminationEnabled");
            }
        }
        public PeriodUnit_t EUploadPeriodUnit
        {
            get => eUploadPeriodUnit;
            set
            {
                eUploadPeriodUnit = value;
                RaisePropertyChanged("EUploadPeriodUnit");
            }
        }
    }

    public static class NodeUserConfigurationParameters_TM1Expand
    {
        /// <summary>
        /// Any structure field not named in the initializer keeps whatever value construction gives
        /// it.
        /// </summary>
        public static NodeUserConfigurationParameters_TM1_t GetStruct(this NodeUserConfigurationParameters_TM1 classValue)
        {
            // The upload-enabled flag travels in the structure's u8Spare1 slot. GetClass reads it
            // back from the same slot, so both mappings must change together.
            return new NodeUserConfigurationParameters_TM1_t
            {
                u32UploadPeriod = classValue.U32UploadPeriod,
                u8SaveDistributedFiles = classValue.U8SaveDistributedFiles,
                u8Spare1 = classValue.U8UploadEnabled,
                u8TerminationEnabled = classValue.U8TerminationEnabled,
                eUploadPeriodUnit = classValue.EUploadPeriodUnit
            };

        }

        /// <summary>
        /// Mirror of GetStruct. U8UploadEnabled comes from u8Spare1.
        /// </summary>
        public static NodeUserConfigurationParameters_TM1 GetClass(this NodeUserConfigurationParameters_TM1_t structValue)
        {
            // The initializer assignments run in the order written, and each raises its
            // notification on the new object before the caller receives it.
            return new NodeUserConfigurationParameters_TM1
            { 
                U32UploadPeriod = structValue.u32UploadPeriod,
                U8SaveDistributedFiles = structValue.u8SaveDistributedFiles,
                U8UploadEnabled = structValue.u8Spare1,
                U8TerminationEnabled = structValue.u8TerminationEnabled,
                EUploadPeriodUnit = structValue.eUploadPeriodUnit
            };
        }
    }
}
