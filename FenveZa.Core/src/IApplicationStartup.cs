namespace FenveZa.Core
{
    /// <summary>
    /// Exported by the program the host starts once its boot container is composed.
    /// </summary>
    public interface IApplicationStartup
    {
        void Start();
    }
}
