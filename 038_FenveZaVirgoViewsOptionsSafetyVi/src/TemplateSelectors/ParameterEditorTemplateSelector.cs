using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.TemplateSelectors
{
    /// <summary>
    /// Chooses a DataTemplate for the specific type of parameter
    /// It's all cryptic until you decode the ParameterType and whatnot
    /// </summary>
    public class ParameterEditorTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the data template for editing bit (boolean) parameters
        /// </summary>
        public DataTemplate BitParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for editing enum parameters, typically
        /// dropdown lists
        /// </summary>
        public DataTemplate EnumParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for editing enum parameters, typically
        /// radio buttons
        /// </summary>
        public DataTemplate EnumRadioParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for editing enum parameters, typically
        /// check boxes
        /// </summary>
        public DataTemplate FlagsEnumParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for editing integer parameters
        /// </summary>
        public DataTemplate IntParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for editing double parameters
        /// </summary>
        public DataTemplate DecimalParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for viewing (not editing) integer
        /// parameters. Typically used for read-only monitoring
        /// </summary>
        public DataTemplate IntParameterViewerDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for editing input
        /// selector parameters
        /// </summary>
        public DataTemplate InputSelectorParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for editing output
        /// selector parameters
        /// </summary>
        public DataTemplate OutputSelectorParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for editing scope
        /// selector parameters
        /// </summary>
        public DataTemplate ScopeSelectorParameterEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template to use when displaying
        /// a sequence of parameters
        /// </summary>
        public DataTemplate ParameterSequenceDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template (editor) to use with the IP address type
        /// </summary>
        public DataTemplate IpAddressEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template (editor) to use with the Hex UInt64 type
        /// </summary>
        public DataTemplate Int64HexEditorDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template (viewer) to use with the Hex UInt64 type
        /// </summary>
        public DataTemplate Int64HexViewerDataTemplate { get; set; }

        /// <summary>
        /// Chooses a DataTemplate for the specific type of parameter
        /// </summary>
        /// <param name="item">The current parameter object</param>
        /// <param name="container">The visual container visible to the editor</param>
        /// <returns>A suitable template to apply</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not an ISafetyParameter get a null template.
            var param = item as ISafetyParameter;
            if (param != null)
            {
                // These class checks run before the Type switch, so these classes get their
                // template whatever param.Type holds.
                if (param is InputSelectorParameter)
                {
                    return InputSelectorParameterEditorDataTemplate;
                }

                if (param is OutputSelectorParameter)
                {
                    return OutputSelectorParameterEditorDataTemplate;
                }

                if (param is ScopeSelectorParameter)
                {
                    return ScopeSelectorParameterEditorDataTemplate;
                }

                if (param is ParameterSequence)
                {
                    return ParameterSequenceDataTemplate;
                }

                if (param is EnumRadioParameter)
                {
                    return EnumRadioParameterEditorDataTemplate;
                }

                if (param is FlagsEnumParameter)
                {
                    return FlagsEnumParameterEditorDataTemplate;
                }

                // A BitRadioParameter shares the enum radio template.
                if (param is BitRadioParameter)
                {
                    return EnumRadioParameterEditorDataTemplate;
                }

                switch (param.Type)
                {
                    // The Bit and Enum branches ignore Writeable, so read-only parameters of these
                    // types still get an editor template.
                    case FenveZa.Parameters.ParameterType.Bit:
                        return BitParameterEditorDataTemplate;
                    case FenveZa.Parameters.ParameterType.Enum:
                            // An Enum with boolean mnemonics is shown with the bit editor instead
                            // of the dropdown.
                            if (param.HasBooleanMnemonics)
                            {
                                return BitParameterEditorDataTemplate;
                            }
                            else
                            {
                                return EnumParameterEditorDataTemplate;
                            }

                    case FenveZa.Parameters.ParameterType.Numeric:

                            // DisplayFormat is checked before Writeable, so a read-only integer
                            // with format 5 still gets the IP address editor.
                            if (param.DisplayFormat == 5)
                            {
                                return IpAddressEditorDataTemplate;
                            }

                            if (param.Writeable)
                            {
                                // A writable integer with Precision above zero is edited as a
                                // decimal.
                                if (param.Precision > 0)
                                {
                                    return DecimalParameterEditorDataTemplate;
                                }
                                else
                                {
                                    return IntParameterEditorDataTemplate;
                                }
                            }
                            else
                            {
                                return IntParameterViewerDataTemplate;
                            }

                    // Every other type, including ones not listed here, falls back to the integer
                    // editor or viewer depending on Writeable.
                    default:
                        if (param.Writeable)
                        {
                            return IntParameterEditorDataTemplate;
                        }
                        else
                        {
                            return IntParameterViewerDataTemplate;
                        }
                }
            }

            return null;
        }
    }
}
