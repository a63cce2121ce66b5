namespace MimeNix.Interfaces.Node
{
    /// <summary>
    /// Marks a node that uploads its records.
    /// </summary>
    public interface INodeUpload
    {
    }
}
