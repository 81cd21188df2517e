/*
 * Keyed parameter that buffers edits in a local Value, while Commit, UndoChanges and
 * RefreshCachedValue move that value to or from the drive parameter. The setter marks
 * ModifiedByUser true on every real change, so each method that sets Value for a reason other than
 * a user edit clears the flag straight afterwards. _lastSavedValue records the last committed
 * value and is what UndoChanges restores. Mnemonic text is refreshed on each Value change.
 */
using System;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using static NLog.LogManager;
using static FenveZa.Parameters.Values.ValueStatus;
using Enum = System.Enum;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.ViewModels
{
    public abstract class CachedKeyedToolParameter : KeyedToolParameter, FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts.ICachedToolParameter
    {
        private PValue _localValue;
        /// <summary>
        /// Set only by a Commit whose status is non-negative. UndoChanges returns to it.
        /// </summary>
        private PValue _lastSavedValue;
        private string _mnemonicCaption;
        private string _mnemonicHelp;
        private string _mnemonicToolTip;

        protected CachedKeyedToolParameter(Enum parameterKey, int menu, int parameter, IParameters data) : base(parameterKey, menu, parameter, data)
        {
            UpdateMnemonics();
            ModifiedByUser = false;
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
                    // Set unconditionally, so returning to the committed value by hand still
                    // leaves the parameter marked modified.
                    ModifiedByUser = true;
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
        /// Returns NotParameterised without writing when the parameter is missing or unmodified. A
        /// negative status leaves ModifiedByUser true.
        /// </summary>
        public ValueStatus Commit()
        {
            ValueStatus returnValue = NotParameterised;

            var dummyParameter = GetParameter();
            if (dummyParameter != null && ModifiedByUser)
            {
                returnValue = dummyParameter.SetValue(_localValue);

                ModifiedByUser = returnValue < 0;
                if (returnValue == IncompletelyAccepted || returnValue == ChangesLimited)
                {
                    // The setter notifies and marks modified; the value comes from the drive.
                    Value = dummyParameter.GetValue();
                    // Must follow the assignment above, which set the flag true. Without it, the
                    // value supplied by the drive would show as a user edit.
                    ModifiedByUser = false;
                }

                // After a limited write, _localValue already holds the drive's value, so that
                // value is what gets recorded.
                if (returnValue >= 0)
                {
                    _lastSavedValue = _localValue;
                }
            }

            return returnValue;
        }

        public void UndoChanges()
        {
            Value = _lastSavedValue;
            // Cleared after the assignment because the setter marks any change as modified.
            ModifiedByUser = false;
        }

        public void RefreshCachedValue()
        {
            var dummyParameter = GetParameter();
            if (dummyParameter != null)
            {
                // Reads the drive's current value. The flag is cleared afterwards because the
                // setter marked it modified.
                Value = dummyParameter.Value;
                ModifiedByUser = false;
            }
        }

        #region Helper methods

        private void UpdateMnemonics()
        {
            UpdateMnemonicCaption();
            UpdateMnemonicHelp();
            UpdateMnemonicToolTip();
        }


        private void UpdateMnemonicCaption()
        {
            // The first matching entry wins. With no match the previous text stays, and the event
            // fires only when the name differs.
            var mnemonic = MnemonicCaptionList.FirstOrDefault(c => c.Value == _localValue);
            if (mnemonic != null && _mnemonicCaption != mnemonic.Name)
            {
                _mnemonicCaption = mnemonic.Name;
                RaisePropertyChanged(nameof(MnemonicCaption));
            }
        }

        private void UpdateMnemonicHelp()
        {
            var mnemonic = MnemonicHelpList.FirstOrDefault(c => c.Value == _localValue);
            if (mnemonic != null && _mnemonicHelp != mnemonic.Name)
            {
                _mnemonicHelp = mnemonic.Name;
                RaisePropertyChanged(nameof(MnemonicHelp));
            }
        }

        private void UpdateMnemonicToolTip()
        {
            var mnemonic = MnemonicToolTipList.FirstOrDefault(c => c.Value == _localValue);
            if (mnemonic != null && _mnemonicToolTip != mnemonic.Name)
            {
                _mnemonicToolTip = mnemonic.Name;
                RaisePropertyChanged(nameof(MnemonicToolTip));
            }
        }

        #endregion
    }
}
