using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Properties;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    /// <summary>
    /// A base parameter type for all safety parameters.
    /// </summary>
    public interface ISafetyParameter : ICachedToolParameter, IDocumentationLine
    {
        /// <summary>
        /// Gets the <see cref="Properties.SafeParameterUse"/>.
        /// </summary>
        SafeParameterUse SafeParameterUse { get; }

        /// <summary>
        /// Gets the <see cref="Properties.SafeType"/>.
        /// </summary>
        SafeType SafeType { get; }

        /// <summary>
        /// Gets the <see cref="Properties.StructureType"/>.
        /// </summary>
        StructureType StructureType { get; }

        /// <summary>
        /// The full caption presumably adds enclosing context to ContextCaption; both are for
        /// display.
        /// </summary>
        string FullContextCaption { get; }
        string ContextCaption { get; }

        /// <summary>
        /// A parameter may report itself as a boundary input, a boundary output, or neither. The
        /// two flags are independent.
        /// </summary>
        bool IsBoundaryInput { get; }
        bool IsBoundaryOutput { get; }

        /// <summary>
        /// Gets the address.
        /// </summary>
        PValue Address { get; }

        /// <summary>
        /// Expose whether INTI parameter is expressed as a boolean mnemonic set.
        /// </summary>
        bool HasBooleanMnemonics { get; set; }

        /// <summary>
        /// Untyped holder for whatever object owns or groups this parameter. Callers must cast it.
        /// </summary>
        object Context { get; set; }

        /// <summary>
        /// Reports whether the current value is valid. DefaultValue below gives a way to reset it.
        /// </summary>
        bool IsValueValid { get; }

        void DefaultValue();

        /// <summary>
        /// The value read from the device, kept apart from the cached tool value.
        /// RaiseOnlineValueChanged lets callers refresh bindings.
        /// </summary>
        PValue OnlineValue { get; set; }

        void RaiseOnlineValueChanged();

        bool IsAvailable { get; }
    }
}
