/*
 * Holds the reply to a folder-create request, linked to that request, with an empty folder path
 * and a status of FAIL_CRC until they are set.
 */
namespace FenveZa.CommsServer
{
    public class FolderCreateMessageResponse : ECMPUserResponse
    {
        public FolderCreateMessageRequest Request { get; set; }

        public string FolderPath { get; set; }

        public T_FILE_STATUS Status { get; set; }

        public FolderCreateMessageResponse(FolderCreateMessageRequest TheRequest)
        {
            Request = TheRequest;
            FolderPath = "";
            Status = T_FILE_STATUS.FAIL_CRC;
        }
    }
}
