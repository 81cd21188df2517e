/*
 * Names the easy-mode and Dart transmit 1 link number fields for Rtmoe.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum RtmoeLinkNumberField
    {
        EasyModeTx1LinkNum,
        DartTx1LinkNum
    }
}
