/*
 * Queue request with no data; all base constructor arguments are null.
 */
namespace FenveZa.CommsServer
{
	internal class StopMessage : MessageQueueRequest
	{
		public StopMessage() : base(null, null, null, null)
		{
		}
	}
}
