using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using System;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals 
{
    /// <summary>
    /// A single terminal that can be selected by a pointer parameter
    /// </summary>
    public class Terminal : ITerminal
    {

        private readonly IGroup _group;
        private readonly ICachedToolParameter _pointerParameter;
        private readonly PValue _targetParameterValue;
        /// <summary>
        /// Nullable so that "no value stored yet" differs from a stored default value; it is set on
        /// the first selection and never cleared.
        /// </summary>
        private PValue? _originalPointerValue;

        //---------------------------------------------------------------------
        /// <summary>
        /// Create terminal for device
        /// </summary>        
        /// <param name="group">Group</param>
        /// <param name="pointerParameter">Pointer parameter that controls selection of terminal</param>
        /// <param name="targetParameterValue">Value of pointer parameter that represents selection of this terminal</param>
        internal Terminal(IGroup group, ICachedToolParameter pointerParameter, PValue targetParameterValue)
        {
            Requires.NotNull(group, "group");
            Requires.NotNull(pointerParameter, "PointerParameter");
            
            _group = group;
            _pointerParameter = pointerParameter;
            _targetParameterValue = targetParameterValue;
        }

        //---------------------------------------------------------------------
        public string Caption
        {
            get { return _group.Caption; }
        }

        //---------------------------------------------------------------------
        public bool IsSelected
        {
            // Selection is derived from the live pointer value, so it follows changes made
            // elsewhere to the pointer parameter.
            get { return _pointerParameter.Value.Equals(_targetParameterValue); }
            set
            {
                // Skipping when unchanged avoids overwriting the stored original value or
                // rewriting the pointer needlessly.
                if (IsSelected != value)
                {
                    if (value)
                    {
                        // store old value so it can be restored
                        if (_originalPointerValue == null)
                        {
                            // Only the first selection records the original value, so repeated
                            // select/deselect cycles always restore the value seen before the
                            // first selection.
                            _originalPointerValue = _pointerParameter.Value;
                        }

                        // select terminal by changing value of pointer
                        _pointerParameter.Value = _targetParameterValue;
                    }
                    else
                    {
                        // restore pointer value
                        if (_originalPointerValue != null)
                        {
                            _pointerParameter.Value = _originalPointerValue.Value;
                        }
                        else
                        {
                            // With nothing stored, deselection falls back to the default PValue.
                            _pointerParameter.Value = default (PValue);
                        }
                    }
                } //end if
            } //end set
        }

        //---------------------------------------------------------------------
        public override string ToString()
        {
            return "Terminal " + Caption;
        }

    }
}
