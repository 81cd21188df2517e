/*
 * Presents several safety parameters as one combined entry, built once from a caption and an array
 * of parameters. The constructor reads the array straight away and keeps only three things: a
 * joined identifier, the caption, and a hex string made from every parameter's current value. No
 * reference to the parameters is kept, so later changes to their values do not reach Identifier or
 * HexValue. The remaining members carry the parameter, property-change and documentation contracts
 * the class implements.
 */
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    public partial class ParameterSequence
        : ISafetyParameter, ICachedToolParameter, INotifyPropertyChanged, IDocumentationLine
    {
        /// <summary>
        /// The parameters array is read in full here, so its length and order fix the combined
        /// Identifier and HexValue for the life of the object.
        /// </summary>
        internal ParameterSequence(string caption, ISafetyParameter[] parameters)
        {
            // The array goes to Requires.NotNullOrEmpty before anything enumerates it, ahead of
            // both the Select below and CombineHexValues.
            Requires.NotNullOrEmpty(parameters, "parameters");
            // Identifiers are kept in array order and separated by a comma and a space. For
            // example, parameters with identifiers "A" and "B" give "A, B".
            Identifier = String.Join(", ", parameters.Select(p => p.Identifier));
            Caption = caption;
            // This reads each parameter's Value at construction time, so the hex string records
            // the values as they stood when this object was built.
            HexValue = CombineHexValues(parameters);
        }

        /// <summary>
        /// The setter is private, so the joined identifier only changes inside the class.
        /// </summary>
        public string Identifier { get; private set; }

        /// <summary>
        /// Unlike Identifier and HexValue, the caption has a public setter and can be replaced
        /// after construction.
        /// </summary>
        public string Caption { get; set; }


        /// <summary>
        /// This holds the "0x"-prefixed, dash-separated text produced by CombineHexValues.
        /// </summary>
        public string HexValue { get; private set; }

        public IEnumerable<IProperty> Properties { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;


        public string Name { get; private set; }

        public int Number { get; private set; }

        public int MenuNumber { get; private set; }

        public int ParamNumber { get; private set; }

        public bool IsParameterPointer { get; private set; }

        public string Keypad { get; set; }

        public string ToolTip { get; private set; }

        public string Help { get; private set; }

        public PValue Minimum { get; private set; }

        public PValue Maximum { get; private set; }

        public PValue Default { get; private set; }

        public PValue Value { get; set; }
        public PValue[] Values { get; set; }

        public DateTime Time { get; private set; }

        public bool Writeable { get; private set; }

        public bool Readable { get; private set; }

        public bool Protected { get; private set; }

        public bool Visible { get; private set; }

        public bool Cloneable { get; private set; }

        public bool RatingDepedent { get; private set; }

        public bool NoDefault { get; private set; }

        public bool VariableRange { get; private set; }

        public bool Mnemonic { get; private set; }

        public bool Destination { get; private set; }

        public bool NoDownload { get; private set; }

        public bool Filtered { get; private set; }

        public bool PseudoReadOnly { get;  private set; }
        public int DisplayFormat { get; private set; }

        public int Precision { get; private set; }

        public int Count { get; private set; }

        public ParameterType Type { get; private set; }

        public string UpdateRate { get; private set; }

        public int RequestedUpdateRate { get; set; }

        public int UnitId { get; private set; }

        public string UnitSymbol { get; private set; }

        public string UnitToolTip { get; private set; }

        public string MnemonicCaption { get; private set; }

        public string MnemonicToolTip { get; private set; }

        public string MnemonicHelp { get; private set; }

        public IEnumerable<IEnum> MnemonicCaptionList { get; private set; }

        public IEnumerable<IEnum> MnemonicToolTipList { get; private set; }

        public IEnumerable<IEnum> MnemonicHelpList { get; private set; }

        public IEnumerable<IGroup> Groups { get; private set; }

        public IEnumerable<IParameterReference> Relationships { get; private set; }

        public string Image { get; private set; }

        public string MetaData { get; private set; }

        public bool ModifiedByUser { get; set; }

        public IMenu ParentMenu { get; private set; }

        public object Owner { get; private set; }

        public int Size { get; private set; }

        public bool Signed { get; private set; }

        public int Mask { get; private set; }

        public UiValidStatus ParameterValidState { get; private set; }

        public string ContextName { get; set; }

        public string DocumentationSortKey { get; private set; }

        public Tuple<string, string, string> DocumentationFields { get; private set; }

        public SafeParameterUse SafeParameterUse { get; private set; }

        public SafeType SafeType { get; private set; }

        public StructureType StructureType { get; private set; }

        public string FullContextCaption { get; private set; }

        public string ContextCaption { get; private set; }

        public bool IsBoundaryInput { get; private set; }

        public bool IsBoundaryOutput { get; private set; }

        public PValue Address { get; private set; }

        public object Context { get; set; }

        public bool IsValueValid { get; private set; }

        public bool HasBooleanMnemonics { get; set; }
        public bool IsAvailable { get;}

        public PValue OnlineValue { get; set;}

        /// <summary>
        /// Formats each parameter's value as hex and joins the pieces in the same order as the
        /// identifiers.
        /// </summary>
        private string CombineHexValues(ISafetyParameter[] parameters)
        {
            List<string> hexValueList = new List<string>();
            
            foreach (var parameter in parameters)
            {
                // With "x4", lowercase hex is padded to at least four digits, but larger values
                // are not cut short. A value of 1 gives "0001", 255 gives "00ff", 70000 gives
                // "11170", and -1 gives "ffffffff".
                string hexValue = parameter.Value.AsInt.ToString("x4");
                hexValueList.Add(hexValue);
            }
            // The "0x" prefix appears once, at the front. For example, values 1 and 255 give
            // "0x0001-00ff", and a single value of 16 gives "0x0010".
            return "0x" + string.Join("-",hexValueList);
        }
    }
}
