/*
 * Final troubleshooter result built from one rule. It copies the summary, cascade flag and
 * suggestions, uses the rule's question when there is no summary, and carries an optional
 * confirmation question with its fail target. Append merges further rules into it, as done for
 * cascading parents and cascaded question rules.
 */
using FenveZa.Devices;
using System;
using System.Collections.Generic;

namespace FenveZa.DeviceSupport.Diagnostics.Troubleshooter
{
	public class TroubleshooterAnswer : ITroubleshooterResult
	{
		internal TroubleshooterAnswer(Rule r, IDevice device)
		{
			Summary = r.Summary;
			Cascade = r.Cascade;
			Device = device;

			if (r.Suggestions != null)
			{
				// Copied, so later Append calls extend this answer's list and not the rule's own.
				Suggestions = new List<string>(r.Suggestions);
			}

			if (string.IsNullOrEmpty(Summary) && (!string.IsNullOrEmpty(r.Question)))
			{
				Summary = r.Question;
			}

			if (!string.IsNullOrEmpty(r.Confirm))
			{
				ConfirmationQuestion = r.Confirm;
				ConfirmFailedRuleId = r.ConfirmFailTarget;
			}
		}

		public bool AskToConfirm
		{
			get
			{
				return ConfirmationQuestion != null;
			}
		}

		public string ConfirmationQuestion { get; set; }

		public string ConfirmFailedRuleId { get; set; }

		public string OtherIssueRuleId { get; set; }

		public List<string> Suggestions { get; set; }

		public string Summary { get; set; }

		internal bool Cascade { get; set; }

		internal IDevice Device { get; }

		internal void Append(Rule r)
		{
			if (Summary == null)
			{
				Summary = r.Summary;
			}
			else if (r.Summary != null)
			{
				// Summaries are joined with a blank line; a null incoming summary leaves the text
				// unchanged, while a null current summary takes the incoming one as is.
				Summary += Environment.NewLine + Environment.NewLine + r.Summary;
			}

			if (r.Suggestions != null)
			{
				if (Suggestions == null)
				{
					Suggestions = new List<string>(r.Suggestions);
				}
				else
				{
					Suggestions.AddRange(r.Suggestions);
				}
			}
		}
	}
}
