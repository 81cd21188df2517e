/*
 * One node of the troubleshooter rule tree, filled from YAML, holding an optional condition, child
 * rules, a question, a goto target or an answer summary with suggestions.
 */
using System.Collections.Generic;

namespace FenveZa.DeviceSupport.Diagnostics.Troubleshooter
{
	internal class Rule
	{
		private static int RuleId;

		/// <summary>
		/// Every Rule instance, deserialized ones included, takes the next default Id from the
		/// shared static counter, e.g. rule_1, rule_2; an Id from the data replaces it.
		/// </summary>
		public string Id { get; set; } = $"rule_{++RuleId}";
		public bool Cascade { get; set; }

		public Command[] Commands { get; set; }

		public string Condition { get; set; }

		public string Goto { get; set; }

		public bool Multichoice { get; set; }

		public string Question { get; set; }

		public List<Rule> Rules { get; set; }

		public string Summary { get; set; }

		/// <summary>
		/// A single suggestion replaces Suggestions with a one-item list.
		/// </summary>
		public string Suggestion
		{
			set { Suggestions = new List<string> { value }; }
		}

		public List<string> Suggestions { get; set; }

		public string Confirm { get; set; }

		public string ConfirmFailTarget { get; set; }

		internal bool HasChildRules
		{
			get { return Rules?.Count > 0; }
		}

		public override string ToString()
		{
			if (Id != null)
			{
				return "Id='" + Id + "', Condition='" + Condition + "'";
			}

			return "Condition='" + Condition + "'";
		}
	}
}
