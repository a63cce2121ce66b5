/*
 * Holds the configuration of one AS4 node for data binding. The constructor fills the single
 * NodeUserConfigurationParameters_AS4 object, so it is never null at first, and replacing it is
 * announced through RaisePropertyChanged.
 */
using MimeNix.Interfaces.Node;

namespace MimeNix.Data
{
    public class As4NodeData : NodeDataBase, INodeWithFiles, INodeAcquisition, INodeState
    {
        private NodeUserConfigurationParameters_AS4 nodeUserConfigurationParameter;

        public As4NodeData() : base()
        {
            this.NodeUserConfigurationParameter = new NodeUserConfigurationParameters_AS4();
        }
        public NodeUserConfigurationParameters_AS4 NodeUserConfigurationParameter
        {
            get => nodeUserConfigurationParameter;
            set
            {
                nodeUserConfigurationParameter = value;
                RaisePropertyChanged("NodeUserConfigurationParameter");
            }
        }
    }
}
