/*
 * Read-only counterpart of IParameterModel: it keeps the display, unit, pointed-parameter and
 * error properties but drops every setter, the override methods and Reset. Help is exposed as a
 * HelpId instead of a settable id and prefix.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels
{
    using System.ComponentModel;
    using Common.WPFUserControls.Parameters;
    using ContextHelp;
    using Parameters;
    using Properties;

    public interface IParameterViewModel : IParameter, IPropertyAccessor, INotifyPropertyChanged, IContextHelpViewer
    {
        string Description { get; }
        bool Exists { get; }
        DisplayMode DisplayMode { get; }
        bool DisplayNumericSpinner { get; }
        DisplayType OverridingDisplayType { get; }
        bool IsPointedAtParameterVisible { get; }
        string PointedParameterCaption { get; }
        string UnitSymbol { get; }
        string LogicErrorText { get; }
    }
}
