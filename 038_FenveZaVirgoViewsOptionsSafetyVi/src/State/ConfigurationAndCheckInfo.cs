/*
 * Collects the progress and outcome of a configuration check: a current action text that raises
 * CurrentActionChanged on each assignment, plus errors and warnings grouped under a context key,
 * with HasErrors and HasWarnings reporting whether any key is present.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
	public class ConfigurationAndCheckInfo
	{
		public event EventHandler CurrentActionChanged;

		private string _currentAction;
		public string CurrentAction
		{
			get { return _currentAction; }
			set
			{
				// The event fires even when the new value equals the old one.
				_currentAction = value;
				if (CurrentActionChanged != null)
					CurrentActionChanged(this, EventArgs.Empty);
			}
		}


		public Dictionary<string, List<string>> Errors { get; } = new Dictionary<string, List<string>>();
		public Dictionary<string, List<string>> Warnings { get; } = new Dictionary<string, List<string>>();

		public bool HasErrors
		{
			get { return Errors.Count > 0; }
		}

		public bool HasWarnings
		{
			get { return Warnings.Count > 0; }
		}

		/// <summary>
		/// Appends to the context's list or creates it, keeping duplicates: AddError("A", "x")
		/// twice gives Errors["A"] = [x, x]. A null context throws from the dictionary.
		/// </summary>
		public void AddError(string context, string error)
		{
			if (Errors.ContainsKey(context))
			{
				Errors[context].Add(error);
			}
			else
			{
				Errors[context] = new List<string>{ error };
			}
		}

		public void AddWarning(string context, string warning)
		{
			if (Warnings.ContainsKey(context))
			{
				Warnings[context].Add(warning);
			}
			else
			{
				Warnings[context] = new List<string> { warning };
			}
		}
	}
}
