namespace FenveZa.Services.Transfer.TransferManager.Models
{
  /// <summary>
  /// Enumeration to detail the mode in which a parameter will transfer. 
  /// This is specific to the Operating Parameter Transfer Dialog
  /// </summary>
  public enum TransferMode
  {
    /// <summary>
    /// Values other than Transferrable say why a parameter is changed or left out when it is
    /// transferred.
    /// </summary>
    Transferrable,

    CoercedForCurrent,

    CoercedForVoltage,

    NotAppicable,

    TypeMismatch,

    NotTransferrable,

    TypeDifferentButCompatible
  }
}
