namespace MimeNix.Interfaces.Node
{
    /// <summary>
    /// Marks a node that reports its state (battery, memory, acquisition status).
    /// </summary>
    public interface INodeState
    {
    }
}
