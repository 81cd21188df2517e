/*
 * Treats one drive parameter's integer value as a set of sequencer state flags and reads it fresh
 * on every call. Add, remove and invert each combine the current flags with the given flag using
 * bitwise operators. They write the result back only when it differs from the current value, so
 * operations that change nothing write nothing. IsFlagSet only reads.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer
{
	internal class SequencerStateMachine
	{
		private readonly IParameter _seqStateMachineInputsParameter;

		public SequencerStateMachine(IParameter seqStateMachineInputsParameter)
		{
			_seqStateMachineInputsParameter = seqStateMachineInputsParameter;
		}

		public void AddFlag(SequencerStateFlagType flag)
		{
			var currentFlags = GetCurrentFlags();
			var newFlags = currentFlags | flag;

			if (currentFlags != newFlags)
			{
				SetFlags(newFlags);
			}
		}

		public void RemoveFlag(SequencerStateFlagType flag)
		{
			var currentFlags = GetCurrentFlags();
			// ANDing with the complement clears just the given bits and leaves every other bit
			// unchanged. Removing a flag that is not set gives the same value, so nothing is
			// written.
			var newFlags = currentFlags & ~flag;

			if (currentFlags != newFlags)
			{
				SetFlags(newFlags);
			}
		}

		public void AlterFlag(SequencerStateFlagType flag, bool isAdd)
		{
			if (isAdd)
			{
				AddFlag(flag);
			}
			else
			{
				RemoveFlag(flag);
			}
		}

		public void InvertFlag(SequencerStateFlagType flag)
		{
			var currentFlags = GetCurrentFlags();
			// XOR toggles each bit of the given flag, so any non-zero flag yields a different
			// value and is always written.
			var newFlags = currentFlags ^ flag;

			if (currentFlags != newFlags)
			{
				SetFlags(newFlags);
			}
		}

		public bool IsFlagSet(SequencerStateFlagType flag)
		{
			var currentFlags = GetCurrentFlags();
			return currentFlags.HasFlag(flag);
		}

		#region "Private Methods"

		private void SetFlags(SequencerStateFlagType newFlags)
		{
			var pValue = new PValue((int) newFlags);

			Logger.Debug("Setting sequencer flags to {0} ({1})", pValue, newFlags);
			_seqStateMachineInputsParameter.Value = pValue;
		}

		private SequencerStateFlagType GetCurrentFlags()
		{
			var currentFlags = (SequencerStateFlagType) _seqStateMachineInputsParameter.Value.AsInt;
			return currentFlags;
		}

		#endregion

		#region "Private Static Fields"

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#endregion
	}
}
