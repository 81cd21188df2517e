/*
 * Parses the payload of a write reply into an ECMPWriteResponse that holds the per-parameter
 * statuses and one overall status.
 */
namespace FenveZa.CommsServer
{
  /// <summary>
  /// Create an ECMP message that encodes the response to a 'write' request
  /// </summary>
  internal sealed class ECMPWriteMessageResponse : ECMPMessageResponseBase
  {
    #region Access to Response

    public ECMPWriteResponse Response
    { get; set; }
    #endregion Access to Response

    #region Construction and Destruction

    public ECMPWriteMessageResponse()
    {
      Response = new ECMPWriteResponse(null);
    }

    /// <summary>
    /// From points at the payload, whose first byte is the status count n. When n is above zero,
    /// the overall status starts as the first status byte. Each status is read as a signed byte,
    /// and the first non-OK one seen while the overall status is still non-negative replaces it.
    /// For example, after an OK first status, failures 0xFD then 0xFB leave an overall status of
    /// -3. When n is zero, the list is null and the next byte is the overall status.
    /// </summary>
    public static ECMPWriteMessageResponse CreateFrom(byte[] Frame, int From, int Length)
    {
      ECMPWriteMessageResponse Me = new ECMPWriteMessageResponse();

      int n = Frame[From++];

      if (n > 0)
      {
        Me.Response.OverallStatus = (T_PARAMETER_ACCESS_STATUS)(sbyte)Frame[From];

        System.Collections.Generic.List<T_PARAMETER_ACCESS_STATUS> ParameterAccessStatuses
          = new System.Collections.Generic.List<T_PARAMETER_ACCESS_STATUS>();

        for (int i = 0; i < n; i++)
        {
          T_PARAMETER_ACCESS_STATUS ThisParameterStatus
            = (T_PARAMETER_ACCESS_STATUS)(sbyte)Frame[From];
          From++;
          ParameterAccessStatuses.Add(ThisParameterStatus);

          if (ThisParameterStatus != T_PARAMETER_ACCESS_STATUS.OK
          && (int)Me.Response.OverallStatus >= 0)
          {
            Me.Response.OverallStatus = ThisParameterStatus;

            // We carry on the loop in case the consumer is interested in
            // what the individual parameter status was
          }
        }
        Me.Response.ParameterAccessStatuses = ParameterAccessStatuses;
      }
      else
      {
        Me.Response.ParameterAccessStatuses = null;
        Me.Response.OverallStatus = (T_PARAMETER_ACCESS_STATUS)(sbyte)Frame[From];
      }
      return Me;
    }
    #endregion Construction and Destruction
  }
}
