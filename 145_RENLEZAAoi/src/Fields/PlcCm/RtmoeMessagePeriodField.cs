/*
 * Names the easy-mode and Dart transmit 1 message period fields for Rtmoe.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum RtmoeMessagePeriodField
    {
        EasyModeTx1MsgPeriodMs,
        DartTx1MsgRateMs
    }
}
