/*
 * Holds TM1 node data: the shared node fields plus a TM1 user configuration parameter object,
 * which the constructor creates and whose setter raises a change notification for listeners.
 */
using MimeNix.Interfaces.Node;

namespace MimeNix.Data
{
    /// <summary>
    /// Data holder for the TM1 node
    /// </summary>
    public class Tm1NodeData : NodeDataBase, INodeState, INodeUpload
    {
        public Tm1NodeData()
        {
            // Runs after the base constructor has already set up the file list and status.
            NodeUserConfigurationParameter = new NodeUserConfigurationParameters_TM1();
        }

        /// <summary>
        /// Node user configuration parameter
        /// </summary>
        private NodeUserConfigurationParameters_TM1 nodeUserConfigurationParameter;
        public NodeUserConfigurationParameters_TM1 NodeUserConfigurationParameter
        {
            get => nodeUserConfigurationParameter;
            set
            {
                nodeUserConfigurationParameter = value;
                RaisePropertyChanged(nameof(NodeUserConfigurationParameter));
            }
        }
    }
}
