/*
 * Guided-setup parameter model that adds display settings, unit, pointed-parameter caption and a
 * logic error text to a parameter. It also provides overrides for tooltip, type and mnemonic
 * captions, and a Reset method.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Models
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Common.WPFUserControls.Parameters;
    using ContextHelp;
    using Parameters;
    using Properties;
    using ViewModels;

    /// <summary>
    /// Combines parameter access, property access, change notification and settable context help in
    /// one contract.
    /// </summary>
    public interface IParameterModel : IParameter, IPropertyAccessor, INotifyPropertyChanged, IContextHelpModel
    {
        string Description { get; set; }
        bool Exists { get; }
        DisplayMode DisplayMode { get; set; }
        bool DisplayNumericSpinner { get; set; }
        DisplayType OverridingDisplayType { get; }
        bool IsPointedAtParameterVisible { get; }
        string PointedParameterCaption { get; set; }
        string UnitSymbol { get; set; }
        void Reset();
        void OverrideToolTip(string value);
        void OverrideType(ParameterType value);
        /// <summary>
        /// Captions are keyed by long, the same pair type that multiple-choice items use.
        /// </summary>
        void OverrideMnemonicCaptionList(List<NullableKeyValuePair<long, string>> value);
        string LogicErrorText { get; }
    }
}
