/*
 * View-model for one flag of a safety parameter's integer value, shown as a selectable item with
 * caption and tooltip. IsSelected reads and writes the flag's bits directly in the parameter's
 * value, and its setter raises no notification of its own. The owner calls RaiseIsSelectedChanged
 * so the view picks up the change.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public class EnumBitFlag : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ISafetyParameter _parameter;

        private readonly int _value;
        private readonly string _caption;
        private readonly string _toolTip;

        internal EnumBitFlag(ISafetyParameter parameter, int value, string caption, string toolTip)
        {
            Logger.Trace("Creating bit flag {0}={1}", value, caption);

            _parameter = parameter;
            _value = value;
            _caption = caption;
            _toolTip = toolTip;
        }

        public int Value
        {
            get
            {
                return _value;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
        }

        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
        }

        public bool IsSelected
        {
            // True only when every bit of _value is set: for a value of 0b0110, a flag of 0b0100
            // is selected and a flag of 0b1001 is not; a flag of 0 always reads as selected.
            get => (_parameter.Value.AsInt & _value) == _value;
            set
            {
                var current = _parameter.Value.AsInt;

                // Sets or clears only this flag's bits: with current 0b0101, selecting 0b0010
                // gives 0b0111 and deselecting 0b0100 gives 0b0001.
                var next = value
                                ? current | _value
                                : current & ~_value;

                // Writes a new PValue only when the bits actually change.
                if (!current.Equals(next))
                {
                    _parameter.Value = new FenveZa.Parameters.Values.PValue(next);
                }
            }
        }

        /// <summary>
        /// Because the setter does not notify, one write can change the state of several flags; the
        /// owner calls this for each affected flag.
        /// </summary>
        internal void RaiseIsSelectedChanged()
        {
            RaisePropertyChanged(() => IsSelected);
        }
    }
}
