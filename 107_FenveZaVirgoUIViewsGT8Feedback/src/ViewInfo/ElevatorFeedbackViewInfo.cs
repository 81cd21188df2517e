using System.ComponentModel.Composition;
using FenveZa.Devices;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewInfo
{
	/// <summary>
	/// A class that represents the information about the elevator feedback metadata view.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ElevatorFeedbackViewInfo : FeedbackViewInfo
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ElevatorFeedbackViewInfo"/>.
		/// </summary>
		public ElevatorFeedbackViewInfo()
		{
			// NonShared means each import gets a new instance, so the title is set per instance.
			Text = SR.FeedbackTitleForElevator;
		}

		/// <summary>
		/// Determines whether this instance is view applicable for the specified device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>
		///   <see langword="true" /> if this instance is view applicable for the specified device; otherwise, <see langword="false" />.
		/// </returns>
		public override bool IsViewApplicableForDevice(IDevice device)
		{
			// Applicability rests entirely on the elevator check in the base class; non-elevator
			// drives never get this view.
			return IsElevatorDrive(device);
		}

		/// <summary>
		/// Gets the view id
		/// </summary>
		public override string ViewId
		{
			// Hosts locate the view by this id, so changing it detaches any existing references to
			// it.
			get { return "Virgo.UI.Views.Elevator.Feedback"; }
		}
	}
}
