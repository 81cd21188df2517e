/*
 * Wraps a drive parameter in a local edit buffer. The UI writes Value, which changes only the
 * local copy, while a second field remembers the value last read from or accepted by the drive.
 * ModifiedByUser is derived by comparing the two, so it clears itself when the user restores the
 * drive value. Commit pushes the local copy to the parameter and resyncs when the drive limits it,
 * UndoChanges reverts to the drive copy, and RefreshCachedValue re-reads the drive. Each Value
 * change re-resolves the caption, help and tooltip mnemonics and raises property and
 * parameter-value notifications.
 */
using System;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using static System.String;
using static System.Linq.Enumerable;
using static NLog.LogManager;
using static FenveZa.Parameters.Values.ValueStatus;
using static FenveZa.Parameters.UiValidStatus;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters
{
    public class CachedToolParameter : ToolParameter, Contracts.ICachedToolParameter
    {
        private static readonly Logger Logger = GetCurrentClassLogger();

        /// <summary>
        /// _localValue is what the UI shows and edits. _driveValue is the last value known to be on
        /// the drive, and Value's setter compares against it.
        /// </summary>
        private PValue _localValue;
        private PValue _driveValue;
        private string _mnemonicCaption;
        private string _mnemonicHelp;
        private string _mnemonicToolTip;

        public CachedToolParameter(string parameterName, IParameters data) : base(parameterName, data)
        {
            try
            {
                // Both copies start equal, so the new object is not modified. A missing parameter
                // marks the state Unvalidated. Any exception is only traced, which leaves the
                // fields at their defaults.
                var dummyParameter = GetParameter();
                if (dummyParameter != null)
                {
                    _localValue = dummyParameter.Value;
                    _driveValue = _localValue;
                    UpdateMnemonics();
                    ModifiedByUser = false;
                }
                else
                {
                    ParameterValidState = UiValidStatus.Unvalidated;
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("Failed to create parameter: " + ex.Message);
            }
        }

        [Obsolete("Use other constructor containing 'string parameterName'.")]
        public CachedToolParameter(int requestedMenu, int requestedParameter, IParameters data) : base(requestedMenu, requestedParameter, data)
        {
            try
            {
                var dummyParameter = GetParameter();
                if (dummyParameter != null)
                {
                    _localValue = dummyParameter.Value;
                    _driveValue = _localValue;
                    UpdateMnemonics();
                    ModifiedByUser = false;
                }
                else
                {
                    ParameterValidState = UiValidStatus.Unvalidated;
                }
            }
            catch(Exception ex)
            {
                Logger.Trace("Failed to create parameter: " + ex.Message);
            }
        }

        /// <summary>
        /// Reports ChangesAccepted whatever the setter did, because the drive is not written until
        /// Commit.
        /// </summary>
        public ValueStatus SetValue(PValue newValue)
        {
            Value = newValue;
            return ChangesAccepted;
        }

        public override PValue Value
        {
            get
            {
                return _localValue;
            }
            set
            {
                if (_localValue != value)
                {
                    _localValue = value;
                    // Because this compares with the drive copy, editing 3 to 5 and then back to 3
                    // leaves ModifiedByUser false.
                    ModifiedByUser = _localValue != _driveValue;
                    UpdateMnemonics();
                    RaisePropertyChanged(nameof(Value));
                    RaiseParameterValueChanged(_localValue);
                }
            }
        }

        public override string MnemonicCaption
        {
            get
            {
                return _mnemonicCaption;
            }
        }

        public override string MnemonicHelp
        {
            get
            {
                return _mnemonicHelp;
            }
        }

        public override string MnemonicToolTip
        {
            get
            {
                return _mnemonicToolTip;
            }
        }

        public sealed override bool ModifiedByUser { get; set; }

        /// <summary>
        /// Returns NotParameterised without writing when the parameter is missing or nothing was
        /// modified. A negative status keeps the parameter marked modified.
        /// </summary>
        public ValueStatus Commit()
        {
            var returnValue = NotParameterised;

            var dummyParameter = GetParameter();
            if (dummyParameter != null && ModifiedByUser)
            {
                returnValue = dummyParameter.SetValue(_localValue);

                ModifiedByUser = returnValue < 0;
                // Example: a local 5 is limited by the drive to 4. The drive copy becomes 4 first,
                // so assigning Value = 4 leaves ModifiedByUser false and moves the mnemonics to 4.
                if (returnValue == IncompletelyAccepted || returnValue == ChangesLimited)
                {
                    _driveValue = dummyParameter.GetValue();
                    Value = _driveValue;
                }

                // Only an accepted value becomes the drive copy.
                if (returnValue >= 0)
                {
                    _driveValue = _localValue;
                }
            }

            return returnValue;
        }

        public void UndoChanges()
        {
            Value = _driveValue;
        }

        public void RefreshCachedValue()
        {
            var dummyParameter = GetParameter();
            if (dummyParameter != null)
            {
                // The drive copy is updated before Value so that the setter's comparison finds the
                // two equal and clears ModifiedByUser.
                _driveValue = dummyParameter.Value;
                Value = _driveValue;
            }
        }

        #region Helper methods

        private void UpdateMnemonics()
        {
            UpdateMnemonicCaption();
            UpdateMnemonicHelp();
            UpdateMnemonicToolTip();
        }


        /// <summary>
        /// The list may be null. The first entry whose value equals the local value wins. With no
        /// match the previous caption is kept, and the change event fires only when the text
        /// differs. The help and tooltip helpers below work the same way.
        /// </summary>
        private void UpdateMnemonicCaption()
        {
            var mnemonic = MnemonicCaptionList?.FirstOrDefault(c => c.Value == _localValue);
            if (mnemonic != null && !Equals(_mnemonicCaption, mnemonic.Name))
            {
                _mnemonicCaption = mnemonic.Name;
                RaisePropertyChanged(nameof(MnemonicCaption));
            }
        }

        private void UpdateMnemonicHelp()
        {
            var mnemonic = MnemonicHelpList?.FirstOrDefault(c => c.Value == _localValue);
            if (mnemonic != null && !Equals(_mnemonicHelp, mnemonic.Name))
            {
                _mnemonicHelp = mnemonic.Name;
                RaisePropertyChanged(nameof(MnemonicHelp));
            }
        }

        private void UpdateMnemonicToolTip()
        {
            var mnemonic = MnemonicToolTipList?.FirstOrDefault(c => c.Value == _localValue);
            if (mnemonic != null && !Equals(_mnemonicToolTip, mnemonic.Name))
            {
                _mnemonicToolTip = mnemonic.Name;
                RaisePropertyChanged(nameof(MnemonicToolTip));
            }
        }
        #endregion
    }
}
