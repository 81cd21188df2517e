/*
 * Result of a write request. Until a reply fills it, the overall status is FAIL_ACCESS_DENIED and
 * the status list is empty. The setters are internal so that ECMPWriteMessageResponse.CreateFrom,
 * which passes a null request, can fill it.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FenveZa.CommsServer
{
  [ComVisible(false)]
  public class ECMPWriteResponse : ECMPUserResponse
  {

    #region Construction and Destruction
    public ECMPWriteResponse(ECMPWriteRequest TheRequest) : base()
    {
      Request = TheRequest;
      OverallStatus = T_PARAMETER_ACCESS_STATUS.FAIL_ACCESS_DENIED;
      ParameterAccessStatuses = new List<T_PARAMETER_ACCESS_STATUS>();
    }
    #endregion Construction and Destruction

    #region Access to Response Information
    public ECMPWriteRequest Request { get; internal set; }

    public T_PARAMETER_ACCESS_STATUS OverallStatus { get; internal set; }

    public List<T_PARAMETER_ACCESS_STATUS> ParameterAccessStatuses { get; internal set; }

    #endregion Access to Response Information
  }
}
