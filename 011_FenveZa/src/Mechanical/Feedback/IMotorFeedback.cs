using FenveZa.Devices;

namespace FenveZa.Mechanical.Feedback
{
	/// <summary>
	/// Interface representing a motor feedback device
	/// </summary>
	/// <remarks>
	/// Currently used for defining generic features of temperature feedback but
	/// extensible to primary position feedback and possible other mechnical
	/// devices in the future.
	/// </remarks>
	public interface IMotorFeedback : IMechanicalDevice
	{
		/// <summary>
		/// Binds the feedback device to a drive. positionInterface selects which of the drive's
		/// position interfaces is used.
		/// </summary>
		void SetDevice(IDevice device, int positionInterface);
	}

}
