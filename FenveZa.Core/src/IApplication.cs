namespace FenveZa.Core
{
    /// <summary>
    /// The running application; the shell exports itself under this contract.
    /// </summary>
    public interface IApplication
    {
    }
}
