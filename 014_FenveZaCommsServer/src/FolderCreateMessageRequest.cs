/*
 * Carries the path of a folder to create; the path starts as an empty string rather than null.
 */
namespace FenveZa.CommsServer
{
    public class FolderCreateMessageRequest : ECMPUserRequest
    {
        public string FolderPath { get; set; }

        public FolderCreateMessageRequest()
        {
            FolderPath = "";
        }
    }
}
