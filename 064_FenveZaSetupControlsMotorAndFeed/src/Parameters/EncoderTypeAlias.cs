using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.MotorAndFeedback.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// Maps encoder list indices to EncoderType values and back, based on the list entries given to
    /// the constructor.
    /// </summary>
    public class EncoderTypeAlias
    {
        internal Dictionary<long, EncoderType> lookupTable;

        public EncoderTypeAlias(IEnumerable<IEnum> encTypeCaptions)
        {
            // With null or empty input, lookupTable stays null, and both conversion methods fall
            // back to their defaults.
            if (encTypeCaptions is null || encTypeCaptions.Count() <= 0)
            {
                return;
            }

            lookupTable = new Dictionary<long, EncoderType>();
            Dictionary<string, EncoderType> conversionTable = GenerateConversionTable();
            foreach (var encType in encTypeCaptions)
            {
                EncoderType resolvedType;
                // A description match is tried first, then an enum name, and last the entry's own
                // numeric value.
                if (conversionTable.TryGetValue(encType.Name, out EncoderType tableType))
                {
                    resolvedType = tableType;
                }
                else
                {
                    // Encoder file uses a mixture of enum names and description text
                    // Parse as enum name, fall back to value on failure
                    try
                    {
                        resolvedType = (EncoderType)Enum.Parse(typeof(EncoderType), encType.Name);
                    }
                    catch (ArgumentException)
                    {
                        // If the name is neither a description nor an enum name, the list value is
                        // cast straight to EncoderType, even if that value is not a defined
                        // member.
                        resolvedType = (EncoderType)encType.Value;
                    }
                }

                // Add throws on a repeated value, so every entry in the list must have a distinct
                // value.
                lookupTable.Add(encType.Value, resolvedType);
            }
        }

        /// <summary>
        /// Create a dictionary to convert encoder enum description strings to value.
        /// Using the description string is necessary to avoid ambiguity as there can be
        /// multiple hiperface type enum values that contain the word "hiperface" in the name
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, EncoderType> GenerateConversionTable()
        {
            var retVal = new Dictionary<string, EncoderType>();
            foreach (EncoderType obj in Enum.GetValues(typeof(EncoderType)))
            {
                string description = EnumDescriptionGetter.GetDescription(obj);
                if (description != null)
                {
                    // Add throws if two EncoderType members share a description.
                    retVal.Add(description, obj);
                }
            }
            return retVal;
        }

        public EncoderType IndexToType(long value)
        {
            // Return mapped value
            if (lookupTable != null && lookupTable.TryGetValue(value, out EncoderType type))
            {
                return type;
            }
            // Cast index directly to type - dertermining that value is as specified
            else
            {
                // With no mapping for the index, the index is taken to be the enum value itself.
                return (EncoderType)value;
            }
        }

        public long TypeToIndex(EncoderType encType)
        {
            //Search for matching type
            foreach (var pair in lookupTable ?? new Dictionary<long, EncoderType>())
            {
                if (pair.Value == encType)
                {
                    return pair.Key;
                }
            }

            //Not found
            return -1L;
        }
    }
}
