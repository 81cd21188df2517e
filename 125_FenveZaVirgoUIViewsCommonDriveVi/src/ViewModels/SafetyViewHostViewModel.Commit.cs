using FenveZa.Data;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.ViewModels
{
	internal partial class SafetyViewHostViewModel
	{
		/// <summary>
		/// Saves the hosted view's data. An ICommitData view shows the committing state until its
		/// DataCommitted event (OnHostedView_DataCommitted) clears it; an IViewDataCommitObject view
		/// runs its own commit command.
		/// </summary>
		void DoCommit()
		{
			if (_hostedView is ICommitData commitableData)
			{
				IsCommitting = true;
				commitableData.CommitData();
			}
			else if (_hostedView is IViewDataCommitObject commitableObject)
			{
				commitableObject.CommitCommand.Execute(null);
			}
		}
	}
}
