/*
 * Holds the multi-file recording options that As4NodeData creates and exposes, and converts them
 * to and from NodeUserConfigurationParameters_AS4_t. Every setter raises a change notification,
 * and the GetStruct and GetClass extensions each build a new object and copy all four values
 * across.
 */
using static OblaZa.AltaroBusAPI;
using System;
using GalaSoft.MvvmLight;

namespace MimeNix.Data
{
    /// <summary>
    /// Bindable node options: multi-file recording with its period and unit, and a termination
    /// flag. Each value maps one-to-one to the device structure.
    /// </summary>
    public class NodeUserConfigurationParameters_AS4 : ObservableObject
    {
        /// <summary>
        /// Both conversions assign in each direction without casts, so the structure fields must
        /// have these same types, and a byte or uint round-trips exactly.
        /// </summary>
        private byte u8MultifileEnabled; 
        private UInt32 u32MultifilePeriod;
        private byte u8TerminationEnabled;
        private PeriodUnit_t eMultifilePeriodUnit;       

        /// <summary>
        /// Any byte value is stored and copied as is; nothing here limits it to 0 or 1.
        /// </summary>
        public byte U8MultifileEnabled
        {
            get => u8MultifileEnabled;
            set
            {
                u8MultifileEnabled = value;
                RaisePropertyChanged("U8MultifileEnabled");
            }
                
        }
        /// <summary>
        /// Read together with EMultifilePeriodUnit: the number only has meaning in that unit.
        /// </summary>
        public uint U32MultifilePeriod
        {
            get => u32MultifilePeriod;
            set
            {
                u32MultifilePeriod = value;
                RaisePropertyChanged("U32MultifilePeriod");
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
        /// <summary>
        /// Both conversions copy the unit as the enum value itself.
        /// </summary>
        public PeriodUnit_t EMultifilePeriodUnit
        {
            get => eMultifilePeriodUnit;
            set
            {
                eMultifilePeriodUnit = value;
                RaisePropertyChanged("EMultifilePeriodUnit");
            }
                
        }
    }

    public static class NodeUserConfigurationParameters_AS4Expand
    {
        /// <summary>
        /// Straight field copy. GetClass mirrors it, so a round trip keeps all four values.
        /// </summary>
        public static NodeUserConfigurationParameters_AS4_t GetStruct(this NodeUserConfigurationParameters_AS4 classValue)
        {
            // Each call creates a new structure, so editing the result never changes the model.
            NodeUserConfigurationParameters_AS4_t struc = new NodeUserConfigurationParameters_AS4_t();

            struc.u8MultifileEnabled = classValue.U8MultifileEnabled;
            struc.u32MultifilePeriod = classValue.U32MultifilePeriod;
            struc.u8TerminationEnabled = classValue.U8TerminationEnabled;
            struc.eMultifilePeriodUnit = classValue.EMultifilePeriodUnit;
          
            return struc;

        }

        /// <summary>
        /// Values go through the notifying setters, so the new object raises four notifications
        /// before any caller can subscribe to it.
        /// </summary>
        public static NodeUserConfigurationParameters_AS4 GetClass(this NodeUserConfigurationParameters_AS4_t structValue)
        {
            NodeUserConfigurationParameters_AS4 clas = new NodeUserConfigurationParameters_AS4();

            clas.U8MultifileEnabled = structValue.u8MultifileEnabled;
            clas.U32MultifilePeriod = structValue.u32MultifilePeriod;
            clas.U8TerminationEnabled = structValue.u8TerminationEnabled;
            clas.EMultifilePeriodUnit = structValue.eMultifilePeriodUnit;
                      
            return clas;

        }
    }
}
