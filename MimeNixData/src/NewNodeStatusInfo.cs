/*
 * Models a node's reported status for binding: its status value from OblaZa.AltaroBusAPI, its
 * internal battery percentage and its memory details. NewMemoryInfo holds memory sizes, erase
 * progress and file record counts, and derives a percentage from used and total memory. Setters
 * raise notifications. The setters whose inputs feed the derived percentage also announce it, so a
 * view bound to it refreshes.
 */
using GalaSoft.MvvmLight;
using System;

namespace MimeNix.Data
{
    public class NewNodeStatusInfo : ObservableObject
    {
        #region DataMembers
        /// <summary>
        /// These fields are public, so writing them directly skips the notification that the
        /// matching property raises; cMemoryInfo is also null until assigned, since no constructor
        /// creates it.
        /// </summary>
        public OblaZa.AltaroBusAPI.NodeStatus_t eNodeStatus;
        public byte u8InternalBatteryPercentage;
        public NewMemoryInfo cMemoryInfo;

        #endregion

        public OblaZa.AltaroBusAPI.NodeStatus_t ENodeStatus
        {
            get => eNodeStatus;
            set
            {
                eNodeStatus = value;
                RaisePropertyChanged("ENodeStatus");
            }
        }
        public byte U8InternalBatteryPercentage
        {
            get => u8InternalBatteryPercentage;
            set
            {
                u8InternalBatteryPercentage = value;
                RaisePropertyChanged("U8InternalBatteryPercentage");
            }
        }
        public NewMemoryInfo CMemoryInfo
        {
            get => cMemoryInfo;
            set
            {
                cMemoryInfo = value;
                RaisePropertyChanged("CMemoryInfo");
            }
        }
             
    }

    public class NewMemoryInfo : ObservableObject
    {
        private UInt32 u32TotalMemorySize;
        private UInt32 u32UsedMemory;
        private UInt32 u32FreeMemory;
        private byte u8ErasingPercentage;
        private UInt32 u32UsedFileRecordCount;
        private UInt32 u32MaxFileRecordCount;

        public uint U32TotalMemorySize
        {
            get => u32TotalMemorySize;
            set
            {
                u32TotalMemorySize = value;
                RaisePropertyChanged("U32TotalMemorySize");
                // FreeMemoryPercentage is computed from U32TotalMemorySize too.
                RaisePropertyChanged("FreeMemoryPercentage");
            }
        }
                     
        public uint U32UsedMemory
        {
            get => u32UsedMemory;
            set
            {
                u32UsedMemory = value;
                RaisePropertyChanged("U32UsedMemory");
                // Used memory is the numerator of FreeMemoryPercentage, so the derived value is
                // announced along with it.
                RaisePropertyChanged("FreeMemoryPercentage");
            }
                
        }
        public uint U32FreeMemory
        {
            get => u32FreeMemory;
            set
            {
                // FreeMemoryPercentage does not read free memory, so only this property's own name
                // is announced here.
                u32FreeMemory = value;
                RaisePropertyChanged("U32FreeMemory"); 
            }                
        }
        /// <summary>
        /// Computed as 100 × used / total in float arithmetic. For example, 250 used of 1000 total
        /// gives 25. A total of 0 gives infinity or NaN rather than an exception. It is
        /// re-announced when U32UsedMemory or U32TotalMemorySize changes.
        /// </summary>
        public float FreeMemoryPercentage
        {
            get => 100 * (float)u32UsedMemory / (float)u32TotalMemorySize;
        }

        public byte U8ErasingPercentage
        {
            get => u8ErasingPercentage;
            set
            {
                // The value is a byte, so it can run from 0 to 255; nothing here limits it to 100.
                u8ErasingPercentage = value;
                RaisePropertyChanged("U8ErasingPercentage");
            }
                
        }
        /// <summary>
        /// The used and maximum file record counts are set independently; nothing here keeps the
        /// used count at or below the maximum.
        /// </summary>
        public uint U32UsedFileRecordCount
        {
            get => u32UsedFileRecordCount;
            set
            {
                u32UsedFileRecordCount = value;
                RaisePropertyChanged("U32UsedFileRecordCount");
            }
                
        }
        public uint U32MaxFileRecordCount
        {
            get => u32MaxFileRecordCount;
            set
            {
                u32MaxFileRecordCount = value;
                RaisePropertyChanged("U32MaxFileRecordCount");
            }
        }
    }
}
