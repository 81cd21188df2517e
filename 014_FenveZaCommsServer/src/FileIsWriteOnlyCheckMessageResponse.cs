namespace FenveZa.CommsServer
{
	/// <summary>
	/// FileIsWriteOnlyCheckMessageResponse is created when a FileIsWriteOnlyCheckMessageRequest file completes. There is the corresponding original FileIsWriteOnlyCheckMessageRequest.
	/// </summary>
	public class FileIsWriteOnlyCheckMessageResponse : ECMPUserResponse
	{
		/// <summary>
		/// The Request that has given rise to the response
		/// </summary>
		public FileIsWriteOnlyCheckMessageRequest Request { get; internal set; }

		/// <summary>
		/// Returns true if the file is 'write only'
		/// </summary>
		public bool FileIsWriteOnly => FileStatus == T_FILE_STATUS.FAIL_WRITE_ONLY;

		/// <summary>
		/// The file status returned for the check (FAIL_WRITE_ONLY if the file is write-only)
		/// </summary>
		public T_FILE_STATUS FileStatus { get; internal set; }

		/// <summary>
		/// Constructor of FileIsWriteOnlyCheckMessageResponse
		/// </summary>
		/// <param name="fileStatus"></param>
		/// <param name="request"></param>
		public FileIsWriteOnlyCheckMessageResponse(T_FILE_STATUS fileStatus, FileIsWriteOnlyCheckMessageRequest request)
		{
			// FileIsWriteOnly is true only for FAIL_WRITE_ONLY. Any other status, including other
			// failures, reads as not write-only.
			Request = request;
			FileStatus = fileStatus;
		}
	}
}
