using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MimeNix.Data
{
    /// <summary>
    /// Data holder of a node base class
    /// </summary>
    public abstract class NodeDataBase : ObservableObject
    {
        /// <summary>
        /// Every node starts with an empty file list and a status whose memory info already exists,
        /// so bindings can read StatusInfo.CMemoryInfo without a null check; Configurations stays
        /// null until assigned.
        /// </summary>
        public NodeDataBase()
        {
            FilesInfo = new ObservableCollection<NewFileData>();
            StatusInfo = new NewNodeStatusInfo();
            StatusInfo.CMemoryInfo = new NewMemoryInfo();
        }

        /// <summary>
        /// List of this node files
        /// </summary>
        private IList<NewFileData> filesInfo;
        /// <summary>
        /// Setting a new list raises a change notice, but adding to or removing from it does not,
        /// unless the list itself is an ObservableCollection like the one made in the constructor.
        /// </summary>
        public IList<NewFileData> FilesInfo
        {
            get => filesInfo;
            set
            {
                // The value is stored and the notice raised even when it equals the current one,
                // so every set refreshes the bound view.
                filesInfo = value;
                RaisePropertyChanged(nameof(FilesInfo));
            }
        }

        private IList<NewChannelConfiguration> configurations;
        public IList<NewChannelConfiguration> Configurations
        {
            get => configurations;
            set
            {
                configurations = value;
                RaisePropertyChanged(nameof(Configurations));
            }
        }

        /// <summary>
        /// Current node status
        /// </summary>
        private NewNodeStatusInfo statusInfo;
        public NewNodeStatusInfo StatusInfo
        {
            get => statusInfo;
            set
            {
                statusInfo = value;
                RaisePropertyChanged(nameof(StatusInfo));
            }
        }

        /// <summary>
        /// Property require for ui actions
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// Used only by the user interface to track the selected node; it is not part of the node's
        /// device data.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        #region "Base Device Information"

        /// <summary>
        /// Node Id
        /// </summary>
        private uint nodeId;
        public uint NodeId
        {
            get => nodeId;
            set
            {
                nodeId = value;
                RaisePropertyChanged(nameof(NodeId));
            }
        }

        /// <summary>
        /// Node name
        /// </summary>
        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Part number of the node
        /// </summary>
        private string partNumber;
        public string PartNumber
        {
            get => partNumber;
            set
            {
                partNumber = value;
                RaisePropertyChanged(nameof(PartNumber));
            }
        }

        /// <summary>
        /// Serial number of the node
        /// </summary>
        private string serialNumber;
        public string SerialNumber
        {
            get => serialNumber;
            set
            {
                serialNumber = value;
                RaisePropertyChanged(nameof(SerialNumber));
            }
        }

        /// <summary>
        /// Hardware version of this node
        /// </summary>
        private string hardwareVersion;
        public string HardwareVersion
        {
            get => hardwareVersion;
            set
            {
                hardwareVersion = value;
                RaisePropertyChanged(nameof(HardwareVersion));
            }
        }

        /// <summary>
        /// The hardware configuration of this node
        /// </summary>
        private string hardwareConfiguration;
        public string HardwareConfiguration
        {
            get => hardwareConfiguration;
            set
            {
                hardwareConfiguration = value;
                RaisePropertyChanged(nameof(HardwareConfiguration));
            }
        }

        /// <summary>
        /// The firmware version of this node
        /// </summary>
        private string firmwareVersion;
        public string FirmwareVersion
        {
            get => firmwareVersion;
            set
            {
                firmwareVersion = value;
                RaisePropertyChanged(nameof(FirmwareVersion));
            }
        }

        /// <summary>
        /// The channel count of this node
        /// </summary>
        private byte channelCount;
        /// <summary>
        /// A byte, so the count is limited to the range 0 to 255.
        /// </summary>
        public byte ChannelCount
        {
            get => channelCount;
            set
            {
                channelCount = value;
                RaisePropertyChanged(nameof(ChannelCount));
            }
        }

        /// <summary>
        /// Files count
        /// </summary>
        private uint filesCount;
        public uint FilesCount
        {
            get => filesCount;
            set
            {
                filesCount = value;
                RaisePropertyChanged(nameof(FilesCount));
            }
        }

        /// <summary>
        /// Firmware compatibility to software
        /// </summary>
        private ushort firmwareCompatibility;
        /// <summary>
        /// Kept as a plain number; this class does not compare it against the software.
        /// </summary>
        public ushort FirmwareCompatibility
        {
            get => firmwareCompatibility;
            set
            {
                firmwareCompatibility = value;
                RaisePropertyChanged(nameof(FirmwareCompatibility));
            }
        }

        #endregion


        /// <summary>
        /// Builds the node type that matches a name, such as " altaro tm1 " giving a TM1 node,
        /// because the name is trimmed and upper-cased before matching.
        /// </summary>
        public static NodeDataBase GetNew(string nodeType)
        {
            NodeDataBase nodeData = null;

                // A null name throws here; Trim and ToUpper use the current culture, so the match
                // depends on the default casing rules.
                switch (nodeType.Trim().ToUpper())
                {
                    case "ALTARO TM1":
                        nodeData = new Tm1NodeData();
                        break;
                    case "ALTARO AS4":
                        nodeData = new As4NodeData();
                        break;
                   // Any name other than the two shown throws instead of returning null, so
                   // callers never get a null node back.
                   default:
                        throw new Exception("Unknown Node");
                }
           
            return nodeData;
        }
    }
 
}
