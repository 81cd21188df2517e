/*
 * Reports the result of a file existence check. Exists is true only when Status is OK.
 * TargetFileName is read from the originating request and is null when no request is attached.
 */
namespace FenveZa.CommsServer
{
    public class FileExistsResponse : ECMPUserResponse
    {
        public FileExistsRequest Request { get; internal set; }

        public string TargetFileName
        {
            get
            {
                if (Request == null)
                {
                    return null;
                }
                return Request.TargetFileName;
            }
        }

        public T_FILE_STATUS Status { get; internal set; }

        public bool Exists
        {
            get
            {
                return Status == T_FILE_STATUS.OK;
            }
        }

        internal FileExistsResponse()
        {
        }

        internal FileExistsResponse(T_FILE_STATUS status)
        {
            Status = status;
        }
    }
}
