/*
 * Caps block transfers at ten parameters per read and ten per write.
 */
namespace FenveZa.Services.Transfer.TransferManager
{
  internal static class Capabilities
  {
    public const int MaxParametersInBlockRead = 10;
    public const int MaxParametersInBlockWrite = 10;
  }
}
