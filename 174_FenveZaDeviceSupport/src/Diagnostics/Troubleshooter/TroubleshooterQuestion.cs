/*
 * Pending question returned by the troubleshooter. It remembers its rule, device, cascaded parent
 * rules and, for multichoice, the option rules, and its Answer overloads hand it back to the
 * diagnostics provider to continue evaluation.
 */
using FenveZa.Devices;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Diagnostics.Troubleshooter
{
	public class TroubleshooterQuestion : ITroubleshooterResult
	{
		private IReadOnlyList<Rule> _answerRules;

		internal TroubleshooterQuestion(string q, Rule r, IDevice device)
		{
			Question = q;
			Rule = r;
			Device = device;
			CascadedRules = new List<Rule>();
		}

		public string Question { get; set; }

		public bool MultiChoice { get; set; }

		public IReadOnlyList<string> Options { get; private set; }

		public string Summary
		{
			get { return Rule.Summary; }
		}

		internal IReadOnlyList<Rule> AnswerRules
		{
			get { return _answerRules; }
			set
			{
				_answerRules = value;
                // Options mirror AnswerRules by position; the loader maps a one-based answer n to
                // AnswerRules[n - 1], so both lists must stay in step.
                Options = _answerRules.Select(r => r.Question).ToList();
			}
		}

		internal List<Rule> CascadedRules { get; }

		internal IDevice Device { get; }

		internal Rule Rule { get; set; }

		public ITroubleshooterResult Answer(bool answer)
		{
			return DeviceSupportProvider.DiagnosticsProvider.AnswerDiagnosticsQuestion(Device, this, answer);
		}

		public ITroubleshooterResult Answer(int answer)
		{
			return DeviceSupportProvider.DiagnosticsProvider.AnswerDiagnosticsQuestion(Device, this, answer);
		}
	}
}
