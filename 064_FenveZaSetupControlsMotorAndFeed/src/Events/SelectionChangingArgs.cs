/*
 * Event data for a pending selection change, holding the current and proposed items; a handler
 * sets Cancel to veto it.
 */
using System;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Events
{
	public class SelectionChangingArgs : EventArgs
	{
		public bool Cancel { get; set; }

		public object Current { get; }

		public object Proposed { get; }

		public SelectionChangingArgs(object current, object proposed)
		{
			Current = current;
			Proposed = proposed;
		}
	}
}
