/*
 * Extends a parameter with UI state: description, existence, logic error text, display mode and
 * type, pointed-at caption and unit symbol. It also offers reset and overrides for the tooltip,
 * type and mnemonic caption list, and gets property change and context help through its base
 * interfaces.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Parameters;
using FenveZa.Properties;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Helpers;

namespace RENLEZA.Aoi.Models
{
    public interface IParameterModel : IParameter, IPropertyAccessor, INotifyPropertyChanged, IContextHelpModel
    {
        string Description { get; set; }
        bool Exists { get; }
        string LogicErrorText { get; }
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
        /// Each item pairs a long key with a caption string as a NullableKeyValuePair.
        /// </summary>
        void OverrideMnemonicCaptionList(List<NullableKeyValuePair<long, string>> value);
    }
}
