/*
 * Extends IParameter2 with one read-only flag about the latest value update.
 */
namespace FenveZa.Parameters
{
  public interface IParameter3 : IParameter2
  {
    bool LastUpdateFromLoop { get; }
  }
}
