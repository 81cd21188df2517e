using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Services.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
	/// <summary>
	/// This abstract class is used to describe an overview property
	/// that relates to a property of the drive configuration.
	/// </summary>
	public abstract class ClassifierSegment : DualOverviewSegment<FenveZa.Devices.IClassifier>
	{
	}
}
