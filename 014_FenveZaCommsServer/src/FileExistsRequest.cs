/*
 * Carries the target file name for an existence check and a UseFileExistsCommand flag, both as
 * plain settable properties. The parameterless constructor leaves the name null.
 */
namespace FenveZa.CommsServer
{
    public class FileExistsRequest : ECMPUserRequest
    {
        public string TargetFileName { get; set; }
        public bool UseFileExistsCommand { get; set; }

        public FileExistsRequest()
        {
        }

        public FileExistsRequest(string filename)
        {
            TargetFileName = filename;
        }
    }
}
