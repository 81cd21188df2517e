/*
 * Carries which sequencer state flag changed and its new boolean value. Both are set at
 * construction and are read-only outside the class.
 */
using System;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer
{
	internal class SequencerFlagValueChangedEventArgs : EventArgs
	{
		public SequencerFlagValueChangedEventArgs(SequencerStateFlagType flagType, bool newFlagValue)
		{
			FlagType = flagType;
			NewFlagValue = newFlagValue;
		}

		public SequencerStateFlagType FlagType { get; private set; }

		public bool NewFlagValue { get; private set; }
	}
}
