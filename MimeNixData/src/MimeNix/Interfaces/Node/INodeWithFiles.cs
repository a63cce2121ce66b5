using System.Collections.Generic;

namespace MimeNix.Interfaces.Node
{
    /// <summary>
    /// An interface for node has file manager
    /// </summary>
    public interface INodeWithFiles
    {
        /// <summary>
        /// A list of node's files
        /// </summary>
        IList<Data.NewFileData> FilesInfo { get; set; }

        /// <summary>
        /// The count of files within node
        /// </summary>
        uint FilesCount { get; set; }
    }
}
