using System.Collections.Generic;
using System.Collections.ObjectModel;
using MimeNix.Data;

namespace MimeNix.Model.DataSource
{
    /// <summary>
    /// Holds the nodes found on the bus. The list is an ObservableCollection, so adding or removing
    /// a node is reported to bound views.
    /// </summary>
    public class DeviceDataSource : IDeviceDataSource
    {
        public IList<NodeDataBase> NodeList { get; set; } = new ObservableCollection<NodeDataBase>();
    }
}
