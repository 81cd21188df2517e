/*
 * Collects errors and warnings grouped by a context key, and tracks a current action that raises
 * CurrentActionChanged on every assignment. AddError and AddWarning create a list for a new
 * context and append to the existing list otherwise, so HasErrors and HasWarnings reflect the
 * number of contexts, not the number of messages.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
	using System;
	using System.Collections.Generic;

	public class ConfigurationAndCheckInfo
	{
		public event EventHandler CurrentActionChanged;

		public Dictionary<string, List<string>> Errors { get; } = new Dictionary<string, List<string>>();

		public Dictionary<string, List<string>> Warnings { get; } = new Dictionary<string, List<string>>();

		private string _currentAction;

		public string CurrentAction
		{
			get
			{
				return _currentAction;
			}
			set
			{
				_currentAction = value;
				// Raised even when the new value equals the old one.
				CurrentActionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool HasErrors
		{
			get { return Errors.Count > 0; }
		}

		public bool HasWarnings
		{
			get { return Warnings.Count > 0; }
		}

		public void AddError(string context, string error)
		{
			if (Errors.ContainsKey(context))
			{
				Errors[context].Add(error);
				return;
			}

			Errors[context] = new List<string>() { error };
		}

		public void AddWarning(string context, string warning)
		{
			if (Warnings.ContainsKey(context))
			{
				Warnings[context].Add(warning);
				return;
			}

			Warnings[context] = new List<string>() { warning };
		}
	}
}
