namespace FenveZa.CommsServer
{
	/// <summary>
	/// Request to check whether a file on the target is write-only. It is answered by a FileIsWriteOnlyCheckMessageResponse.
	/// </summary>
	public class FileIsWriteOnlyCheckMessageRequest : ECMPUserRequest, ITargetFileAction
	{
		/// <summary>
		/// Constructor of FileIsWriteOnlyCheckMessageRequest
		/// </summary>
		/// <param name="targetFileName"></param>
		public FileIsWriteOnlyCheckMessageRequest(string targetFileName)
		{
			// The name is stored as given; null or empty is not rejected here.
			TargetFileName = targetFileName;
		}

		/// <summary>
		/// GetTargetFileName
		/// </summary>
		public string TargetFileName { get; set; }
	}
}
