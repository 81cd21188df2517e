/*
 * Wraps an IParameter for display and lets callers shadow its caption, tooltip, type, unit symbol
 * and mnemonic list with local values. Each getter prefers the local value and falls back to the
 * wrapped parameter when that value is unset. Every property change of the wrapped parameter is
 * raised again under the same name, so bindings on this model refresh. Setters and Override
 * methods raise a notice only when the value really differs, and Reset clears the shadowing values
 * and restores the display defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Helpers;
using DisplayType = FenveZa.Common.WPFUserControls.Parameters.DisplayType;
using UiValidStatus = FenveZa.Parameters.UiValidStatus;

namespace RENLEZA.Aoi.Models
{
    public sealed class ParameterModel : ParameterViewModelBase, IParameterModel, IContextHelpModel
    {
        private string _logicErrorText;
        private DisplayMode _displayMode = DisplayMode.PreferedEditTask;
        private bool _displayNumericSpinner = true;
        private string _caption;
        private string _pointedParameterCaption;
        private string _unitSymbol;
        private string _overriddenToolTip;
        private ParameterType? _type;
        private string _description;
        /// <summary>
        /// Entries hold a numeric key and a caption. An empty list means no override, so the
        /// wrapped parameter's list is used.
        /// </summary>
        private List<NullableKeyValuePair<long, string>> _overriddenMnemonicCaptionList = new List<NullableKeyValuePair<long, string>>();

        public ParameterModel(IParameter parameter) : base(parameter, null) => parameter.PropertyChanged += OnBaseParameterPropertyChanged;

        public void Reset()
        {
            Caption = default;
            Description = default;
            DisplayMode = DisplayMode.PreferedEditTask;
            DisplayNumericSpinner = true;
            UnitSymbol = default;
            // Fields written directly raise nothing on their own, unlike the property setters
            // above, so ToolTip, MnemonicCaptionList and Type are raised by hand here.
            _overriddenToolTip = default;
            RaisePropertyChanged(nameof(ToolTip));
            // Clear empties whichever list object OverrideMnemonicCaptionList last stored, which
            // is the caller's own list when one was passed.
            _overriddenMnemonicCaptionList.Clear();
            RaisePropertyChanged(nameof(MnemonicCaptionList));
            _type = default;
            RaisePropertyChanged(nameof(Type));
        }

        public override string Caption
        {
            // Only null falls back to the wrapped caption. An empty string is kept as an override
            // and shows a blank caption.
            get => !Equals(default(string), _caption) ? _caption : _baseParameter.Caption;
            set
            {
                if (string.Equals(_caption, value))
                {
                    return;
                }

                _caption = value;
                RaisePropertyChanged(nameof(Caption));
            }
        }

        public DisplayMode DisplayMode
        {
            get => _displayMode;
            set
            {
                if (Equals(_displayMode, value))
                {
                    return;
                }

                _displayMode = value;
                RaisePropertyChanged(nameof(DisplayMode));
            }
        }

        public bool DisplayNumericSpinner
        {
            get => _displayNumericSpinner;
            set
            {
                if (Equals(_displayNumericSpinner, value))
                {
                    return;
                }

                _displayNumericSpinner = value;
                RaisePropertyChanged(nameof(DisplayNumericSpinner));
            }
        }

        public override string ToolTip
        {
            get
            {
                // Without a wrapped parameter the override is returned as is, possibly null, with
                // no identifier suffix.
                if (_baseParameter == null)
                {
                    return _overriddenToolTip;
                }

                var toolTip = _overriddenToolTip ?? _baseParameter.ToolTip;
                // Example: tooltip "Speed" with identifier 120 gives "Speed (Pr120)", and an empty
                // or null tooltip gives just "Pr120".
                return string.IsNullOrEmpty(toolTip) ? $"Pr{_baseParameter.Identifier}" : $"{toolTip} (Pr{_baseParameter.Identifier})";
            }
        }

        public void OverrideToolTip(string value)
        {
            if (string.Equals(_overriddenToolTip, value))
            {
                return;
            }

            _overriddenToolTip = value;
            RaisePropertyChanged(nameof(ToolTip));
        }

        public override ParameterType Type
        {
            // A null _type, as after Reset, means the wrapped parameter's type is used.
            get => _type ?? _baseParameter.Type;
        }

        public void OverrideType(ParameterType value)
        {
            if (Equals(_type, value))
            {
                return;
            }

            _type = value;
            RaisePropertyChanged(nameof(Type));
            // OverridingDisplayType is computed from Type, so it is raised too; otherwise a bound
            // editor would keep the old display type.
            RaisePropertyChanged(nameof(OverridingDisplayType));
        }

        public DisplayType OverridingDisplayType
        {
            get
            {
                // Only the three numeric types map to an editor type; every other type gives
                // Unsupported.
                switch (Type)
                {
                    case ParameterType.Numeric:
                        return DisplayType.Integer;
                    case ParameterType.Unsigned:
                        return DisplayType.Unsigned;
                    case ParameterType.FloatingPoint:
                        return DisplayType.FloatingPoint;
                    default:
                        return DisplayType.Unsupported;
                }
            }
        }

        public override IEnumerable<IEnum> MnemonicCaptionList
        {
            get
            {
                if (_overriddenMnemonicCaptionList.Any())
                {
                    // A new list is built on each read, with each pair's key as the value and its
                    // text as the name. For example, (3, "Auto") becomes name "Auto" with value 3.
                    var enumList = new List<AoiEnum>();
                    foreach (var kvp in _overriddenMnemonicCaptionList)
                    {
                        enumList.Add(new AoiEnum(kvp.Value, kvp.Key));
                    }

                    return enumList;
                }

                return _baseParameter.MnemonicCaptionList;
            }
        }

        public void OverrideMnemonicCaptionList(List<NullableKeyValuePair<long, string>> value)
        {
            // Equal contents in the same order count as no change, so no notice is raised.
            if (_overriddenMnemonicCaptionList.SequenceEqual(value))
            {
                return;
            }

            // The list is stored by reference rather than copied, so later edits by the caller
            // show through MnemonicCaptionList without a notice.
            _overriddenMnemonicCaptionList = value;

            RaisePropertyChanged(nameof(MnemonicCaptionList));
        }

        public string UnitSymbol
        {
            // A null local unit falls back to the wrapped parameter's unit, while an empty string
            // stays as an override.
            get => _unitSymbol ?? _baseParameter.UnitSymbol;
            set
            {
                if (string.Equals(_unitSymbol, value))
                {
                    return;
                }

                _unitSymbol = value;
                RaisePropertyChanged(nameof(UnitSymbol));
            }
        }

        public bool IsPointedAtParameterVisible => !string.IsNullOrWhiteSpace(PointedParameterCaption);

        public string PointedParameterCaption
        {
            get => _pointedParameterCaption;
            set
            {
                if (string.Equals(_pointedParameterCaption, value))
                {
                    return;
                }

                _pointedParameterCaption = value;
                RaisePropertyChanged(nameof(PointedParameterCaption));
                // Visibility is derived from the caption, so both notices are needed for the
                // pointed-at row to appear or hide.
                RaisePropertyChanged(nameof(IsPointedAtParameterVisible));
            }
        }

        public override UiValidStatus CheckParameterState(object checkObject)
        {
            // The state is Hidden when there is no wrapped parameter or the wrapped parameter is
            // not visible; otherwise it is Valid.
            var validState = _baseParameter == null || !_baseParameter.Visible ? UiValidStatus.Hidden : UiValidStatus.Valid;

            // The notice is raised only on an actual change, so repeated checks cause no extra
            // refreshes.
            if (validState != ParameterValidState)
            {
                ParameterValidState = validState;
                RaisePropertyChanged(nameof(ParameterValidState));
            }

            return ParameterValidState;
        }

        public override string LogicErrorText
        {
            get => _logicErrorText;
            protected set
            {
                if (string.Equals(_logicErrorText, value))
                {
                    return;
                }

                _logicErrorText = value;
                RaisePropertyChanged(nameof(LogicErrorText));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value))
                {
                    return;
                }

                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        private void OnBaseParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of, say, Caption on the wrapped parameter makes bindings reread this
            // model's Caption, which still returns a local override if one is set.
            RaisePropertyChanged(e.PropertyName);
        }

        public string ContextHelpId
        {
            get;
            set;
        }

        public string ContextHelpPrefix
        {
            get;
            set;
        }

        bool IParameterModel.Exists => Exists;
    }
}
