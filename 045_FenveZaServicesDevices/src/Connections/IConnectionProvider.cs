using FenveZa.Connection;

namespace FenveZa.Services.Devices.Connections
{
   /// <summary>
   /// A service to provide connections
   /// </summary>
   public interface IConnectionProvider
   {
      /// <summary>
      /// Gets a connection
      /// </summary>
      IConnection Connection { get; }
   }
}
