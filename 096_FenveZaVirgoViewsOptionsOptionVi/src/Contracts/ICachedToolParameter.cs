/*
 * Declares a tool parameter contract that adds commit, undo and refresh operations, a validity
 * status and a typed value-changed event to the parameter, property-accessor and property-change
 * interfaces.
 */
namespace FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts
{
    using System;
    using System.ComponentModel;

    using FenveZa.Properties;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;

    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    public interface ICachedToolParameter : IParameter, IPropertyAccessor, INotifyPropertyChanged
    {
        event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        UiValidStatus ParameterValidState { get; }

        ValueStatus Commit();

        void UndoChanges();

        void RefreshCachedValue();

        string ContextName { get; set; }

        /// <summary>
        /// The caption a parameter number caption shows with the identifier, "Caption (Identifier)".
        /// </summary>
        string AlternativeCaption { get; }

        UiValidStatus CheckParameterState(object checkObject);

        /// <summary>
        /// This is public because a C# event can only be invoked inside its declaring class, so
        /// outside code needs it to fire ParameterValueChanged.
        /// </summary>
        void RaiseParameterValueChanged();
    }
}
