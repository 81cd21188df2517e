using FenveZa.Connection;

namespace FenveZa.Connection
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
