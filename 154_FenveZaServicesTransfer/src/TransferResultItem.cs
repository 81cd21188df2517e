/*
 * Records one result entry of a transfer. The outcome, status code and text are set at
 * construction and can be changed only by derived types afterwards. Description, help link,
 * arbitrary data, device identifier and device address stay freely settable.
 * ParameterTransferResultItem builds on it by adding a parameter and a slot.
 */
using FenveZa.Parameters.Values;

namespace FenveZa.Services.Transfer
{
    public class TransferResultItem
    {
        public TransferResultItem(TransferResult result, ValueStatus statusCode, string text = "")
        {
            Result = result;
            StatusCode = statusCode;
            Text = text;
        }

        public TransferResult Result { get; protected set; }

        public ValueStatus StatusCode { get; protected set; }

        public string Text { get; protected set; }

        public string Description { get; set; }

        public string HelpUri { get; set; }

        public object Data { get; set; }

        public string DeviceIdentifier { get; set; }

        public string DeviceAddress { get; set; }
    }
}
