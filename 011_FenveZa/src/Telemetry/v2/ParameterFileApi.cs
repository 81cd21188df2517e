/*
 * Response types for v2 telemetry posts: a post response carries the Id of the stored record.
 */
namespace FenveZa.Telemetry.v2 {
    public sealed class PostResponse : ResponseBase {
        public PostResponse() { }

        public PostResponse(long id) {
            Id = id;
        }

        public long Id { get; set; }
    }

    public abstract class ResponseBase {
        private const string DebugOnlyMessage = "Only available in Debug mode.";

        /// <summary>
        /// Both properties ignore assigned values and always read back the fixed debug-only
        /// message.
        /// </summary>
        public string ErrorMessage {
            get { return DebugOnlyMessage; }
            set { }
        }

        public string StackTrace {
            get { return DebugOnlyMessage; }
            set { }
        }
    }
}
