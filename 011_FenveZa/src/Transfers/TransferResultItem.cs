using FenveZa.Parameters.Values;

namespace FenveZa.Transfers {
    public class TransferResultItem {
        /// <summary>
        /// Text defaults to an empty string, not null. Description, HelpUri, Data and the device
        /// fields stay null until set.
        /// </summary>
        public TransferResultItem(TransferResult result, ValueStatus statusCode, string text = "") {
            Result = result;
            StatusCode = statusCode;
            Text = text;
        }

        /// <summary>
        /// An item for a drive file status (the transfer manager's file warnings): the value status is
        /// Ok when the file status is not below OkStart, otherwise FailWrite.
        /// </summary>
        public TransferResultItem(TransferResult result, FenveZa.Connection.FileStatus fileStatus, string text = "")
            : this(result, fileStatus >= FenveZa.Connection.FileStatus.OkStart ? ValueStatus.Ok : ValueStatus.FailWrite, text) {
        }

        /// <summary>
        /// Protected setters let derived items change these after construction, while other callers
        /// can only read them.
        /// </summary>
        public TransferResult Result {
            get;
            protected set;
        }

        public ValueStatus StatusCode {
            get;
            protected set;
        }

        public string Text {
            get;
            protected set;
        }

        public string Description { get; set; }

        public string HelpUri { get; set; }

        public object Data { get; set; }

        public string DeviceIdentifier { get; set; }

        public string DeviceAddress { get; set; }
    }
}
