/*
 * Exposes one sequencer flag as a bindable boolean. Setting FlagValue to a new value stores it,
 * logs it, and raises the property-change notification. It then raises SequencerFlagValueChanged
 * with the flag type and the new value. Assigning the current value does nothing.
 */
using System;
using System.Linq.Expressions;
using FenveZa.Common.Utils.MVVM.ViewModels;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer.ViewModels
{
	internal class SequencerFlagViewModel : ViewModelBase
	{
		private bool _flagValue;

		public SequencerFlagViewModel(SequencerStateFlagType flagType)
		{
			FlagType = flagType;
		}

		public event EventHandler<SequencerFlagValueChangedEventArgs> SequencerFlagValueChanged;

		public SequencerStateFlagType FlagType { get; private set; }

		public bool FlagValue
		{
			get { return _flagValue; }
			set
			{
				if (_flagValue != value)
				{
					_flagValue = value;

					Logger.Debug("Setting sequencer flag {0} to {1}", FlagType, value);
					RaisePropertyChanged(() => FlagValue);
					RaiseSequencerFlagValueChanged(value);
				}
			}
		}

		#region "Private Methods"

		private void RaiseSequencerFlagValueChanged(bool newFlag)
		{
			// Copying the delegate to a local means a subscriber that detaches between the null
			// check and the call cannot cause a null reference.
			var handler = SequencerFlagValueChanged;
			if (handler != null)
			{
				handler(this, new SequencerFlagValueChangedEventArgs(FlagType, newFlag));
			}
		}

		#endregion

		#region "Private Static Fields"

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#endregion
	}
}
