/*
 * A mismatch segment limited to a chosen set of dual segments. Their mismatch keys are captured
 * once at construction. Later mismatch updates reach the base class only from segments whose key
 * is in that set.
 */
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using System.Linq;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class SubsetMismatchSegment : MismatchSegment
	{
		private readonly string[] _mismatchKeys;

		internal SubsetMismatchSegment(string title, params IDualOverviewSegment[] dualOverviewSegments)
		{
			Title = title;
			_mismatchKeys = dualOverviewSegments.Select(s => s.MismatchKey).ToArray();
		}

		protected override string Title { get; }

		internal override void UpdateMismatches(IDualOverviewSegment dualOverviewSegment)
		{
			if (_mismatchKeys.Contains(dualOverviewSegment.MismatchKey))
				base.UpdateMismatches(dualOverviewSegment);
		}
	}
}
