/*
 * Declares a service contract whose one operation returns a collection of client identifiers.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace FenveZa.DatabaseServices
{
    [ServiceContract]
    public interface IClientReference
    {
        [OperationContract]
        IEnumerable<ClientIdentifier> GetClientReferences();
    }
}
