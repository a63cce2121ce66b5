namespace MimeNix.Interfaces.Node
{
    /// <summary>
    /// Marks a node that records acquisitions.
    /// </summary>
    public interface INodeAcquisition
    {
    }
}
