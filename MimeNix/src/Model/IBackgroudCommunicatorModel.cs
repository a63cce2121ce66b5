namespace MimeNix.Model
{
    /// <summary>
    /// A background poll of the nodes' status.
    /// </summary>
    public interface IBackgroudCommunicatorModel
    {
        void Start();

        void Stop();
    }
}
