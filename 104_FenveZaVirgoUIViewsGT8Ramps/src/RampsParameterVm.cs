using System.Linq;
using System.Reflection;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps
{
    /// <summary>This overrides parameter VMs in order for them to do weird things like store local value until "Commit" is pressed which flushes them to the model.</summary>
    public sealed class RampsParameterVm : ParameterViewModelBase
    {
        /// <summary>This is set to the used defined interface value. Eg. InterfaceCaption could be "A" while MnemonicCaption is "Speed"</summary>
        public string InterfaceCaption { get; private set; }

        /// <summary>This is variable that this ViewModel stores in preparation for commit to the model.</summary>
        private PValue _localValue;

        /// <summary>This is the final MnemonicCaption that the ampbridge uses when it is shown using a combobox.</summary>
        private string _mnemonicCaption;

        public RampsParameterVm(int menu, int parameter, IParameters data)
            : base(menu, parameter, data)
        {
            var current = GetParameter();
            if (current != null)
            {
                _localValue = current.GetValue();
                UpdateMnemonicCaption();
                // Loading the device value in the constructor is not an edit, so the pending flag
                // is cleared.
                IsDirty = false;
                return;
            }
            // Without a parameter the local value stays null, and the state is invalid until
            // CheckParameterState finds one.
            ParameterValidState = UiValidStatus.IsInvalid;
        }

        public double DoubleValue
        {
            get { return Value.AsDouble; }
            // The new value is wrapped with this parameter's Precision, and it goes through the
            // Value setter so the edit is marked pending.
            set { Value = new PValue(value, Precision); }
        }

        public override PValue Value
        {
            get { return _localValue; }
            set
            {
                // Setting an equal value raises no notifications and leaves IsDirty as it was.
                if (_localValue == value) return;
                _localValue = value;
                RaisePropertyChanged("DoubleValue"); // Additional notification for double
                RaisePropertyChanged("Value");
                UpdateMnemonicCaption();
                IsDirty = true;
            }
        }

        public bool IsDirty { get; private set; }

        public override string MnemonicCaption
        {
            get { return _mnemonicCaption; }
        }

        /// <summary>Called by ViewLoader when Views are used to set the state of the parameter depending on if parameter data is valid or not.</summary>
        /// <param name="checkObject">Only a RampsParameterVm is checked; any other object leaves the state awaiting data.</param>
        /// <returns>current state of ParameterValidState.</returns>
        public override UiValidStatus CheckParameterState(object checkObject)
        {
            if (checkObject is RampsParameterVm == false /* Not everything calls this with the same object so if this VM is not the right one, exit */)
            {
                ParameterValidState = UiValidStatus.AwaitingData;
                RaisePropertyChanged("ParameterValidState");
                return ParameterValidState;
            }
            if (GetParameter() == null)
            {
                ParameterValidState = UiValidStatus.IsInvalid;
                RaisePropertyChanged("ParameterValidState");
                return ParameterValidState;
            }

            ParameterValidState = UiValidStatus.IsValid;
            RaisePropertyChanged("ParameterValidState");
            // Refresh only after the state is valid, so bindings reread real values.
            RefreshAllProperties();
            return ParameterValidState;
        }

        private void RefreshAllProperties()
        {
            var types = typeof(RampsParameterVm);
            var props = types.GetProperties();
            // MnemonicCaptionList is left out of the refresh; every other public property, base
            // ones included, gets a change notification.
            var sansMnemonicCaptionList = from p in props
                                          where p.Name != "MnemonicCaptionList"
                                          select p;
            foreach (var p in sansMnemonicCaptionList)
            {
                RaisePropertyChanged(p.Name);
            }
        }

        /// <summary>Commits the local changes made in the ParameterVM to the model.</summary>
        public ValueStatus Commit()
        {
            var retval = ValueStatus.ErrorWritingToParameter;
            var parameter = GetParameter();
            // Nothing is written when the value is unchanged or the parameter is missing; the
            // error status is returned in both cases.
            if (parameter != null && IsDirty)
            {
                retval = parameter.SetValue(_localValue);
                // A negative status keeps the edit pending so a later Commit retries it; zero or
                // positive clears the pending flag.
                IsDirty = retval < 0;
                // After a warning or a device write the model may hold a different value than was
                // sent, so the local copy is reloaded from it.
                if (retval == ValueStatus.ParameterWarning || retval == ValueStatus.ParameterWrittenToDevice)
                {
                    _localValue = parameter.GetValue();
                }
            }
            return retval;
        }

        // Holds errorText for display if logic does not allow commit
        public override string LogicErrorText { get; protected set; }

        private void UpdateMnemonicCaption()
        {
            // Option values are compared as decimal-based PValues, so an option matches only when
            // it equals the local value exactly.
            var enumValue = MnemonicCaptionList.FirstOrDefault(c => (PValue)c.Value == _localValue);
            // When no option matches, the previous caption stays in place rather than being
            // cleared.
            if (enumValue != null && _mnemonicCaption != enumValue.Name)
            {
                _mnemonicCaption = enumValue.Name;
                RaisePropertyChanged("MnemonicCaption");
            }
        }
    }
}
