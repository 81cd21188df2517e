/*
 * Exposes feedback flags with change notification: the basic closed-loop flag is read-only, while
 * the dual-encoder and linear flags can be set.
 */
namespace RENLEZA.Aoi.Services.FeedbackService
{
	using System.ComponentModel;

	public interface IFeedbackCoreService : INotifyPropertyChanged
	{
		bool IsBasicClosedLoopSetup { get; }
		bool IsDualEncoder { get; set; }
		bool IsLinear { get; set; }
	}
}
