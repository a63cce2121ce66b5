/*
 * Exposes a replaceable list of NodeDataBase entries, one per node.
 */
using System.Collections.Generic;
using MimeNix.Data;
namespace MimeNix.Model.DataSource
{
    public interface IDeviceDataSource
    {
        IList<NodeDataBase> NodeList { get; set; }
    }
}
