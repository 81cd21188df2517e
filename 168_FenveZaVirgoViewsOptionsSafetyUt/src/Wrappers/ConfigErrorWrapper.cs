/*
 * Turns a ConfigError struct into display text. The constructor resolves the numeric error code
 * once into a localized error description and a validation-rule text. UpdateLocationCaption later
 * attaches a readable caption for the error's location from a caller-supplied table. Location and
 * ErrorCode read straight from the wrapped struct, while the three text properties have private
 * setters and change only through these two methods. LocationCaption stays null until
 * UpdateLocationCaption runs.
 */
using System.Collections.Generic;
using System.Diagnostics;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Strings;


namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    /// <summary>
    /// The debugger shows each instance by its error code and location instead of the type name.
    /// </summary>
    [DebuggerDisplay("Config Error={ErrorCode}, Location={Location}")]
    public class ConfigErrorWrapper: StructWrapper<ConfigError>
    {
        /// <summary>
        /// Content is assigned before the lookup, and the lookup works from the argument, so the
        /// texts match Content.ErrorCode.
        /// </summary>
        internal ConfigErrorWrapper(ConfigError configError)
        {
            this.Content = configError;
            this.UpdateErrorDescriptionAndValidationRule(configError.ErrorCode);
        }

        /// <summary>
        /// Read on each access from the wrapped struct, so it follows Content if that field is
        /// replaced.
        /// </summary>
        public uint Location
        {
            get { return this.Content.Location; }
        }

        public string LocationCaption { get; private set; }

        public ushort ErrorCode
        {
            get { return this.Content.ErrorCode; }
        }

        public string ErrorDescription { get; private set; }

        public string ValidationRule { get; private set; }

        /// <summary>
        /// Maps the code to a pair of resource strings, sharing a rule across a thousands group.
        /// Codes 1000 to 1002 give rule 01, 2000 to 2003 give rule 02, 8000 and 8001 give rule 08,
        /// and each other listed code from 3000 to 17000 has its own rule. For example, 2003 yields
        /// ConfigError_02003 with ValidationRule_02, while 2004 falls to the default branch.
        /// </summary>
        private void UpdateErrorDescriptionAndValidationRule(ushort errorCode)
        {
            switch (errorCode)
            {
                // The leading zeros are only visual: C# has no octal literals, so 01000 is the
                // decimal value 1000.
                case 01000:
                    this.ErrorDescription = SR.ConfigError_01000;
                    this.ValidationRule = SR.ValidationRule_01;
                    break;
                case 01001:
                    this.ErrorDescription = SR.ConfigError_01001;
                    this.ValidationRule = SR.ValidationRule_01;
                    break;
                case 01002:
                    this.ErrorDescription = SR.ConfigError_01002;
                    this.ValidationRule = SR.ValidationRule_01;
                    break;
                case 02000:
                    this.ErrorDescription = SR.ConfigError_02000;
                    this.ValidationRule = SR.ValidationRule_02;
                    break;
                case 02001:
                    this.ErrorDescription = SR.ConfigError_02001;
                    this.ValidationRule = SR.ValidationRule_02;
                    break;
                case 02002:
                    this.ErrorDescription = SR.ConfigError_02002;
                    this.ValidationRule = SR.ValidationRule_02;
                    break;
                case 02003:
                    this.ErrorDescription = SR.ConfigError_02003;
                    this.ValidationRule = SR.ValidationRule_02;
                    break;
                case 03000:
                    this.ErrorDescription = SR.ConfigError_03000;
                    this.ValidationRule = SR.ValidationRule_03;
                    break;
                case 04000:
                    this.ErrorDescription = SR.ConfigError_04000;
                    this.ValidationRule = SR.ValidationRule_04;
                    break;
                case 05000:
                    this.ErrorDescription = SR.ConfigError_05000;
                    this.ValidationRule = SR.ValidationRule_05;
                    break;
                case 06000:
                    this.ErrorDescription = SR.ConfigError_06000;
                    this.ValidationRule = SR.ValidationRule_06;
                    break;
                case 07000:
                    this.ErrorDescription = SR.ConfigError_07000;
                    this.ValidationRule = SR.ValidationRule_07;
                    break;
                case 08000:
                    this.ErrorDescription = SR.ConfigError_08000;
                    this.ValidationRule = SR.ValidationRule_08;
                    break;
                case 08001:
                    this.ErrorDescription = SR.ConfigError_08001;
                    this.ValidationRule = SR.ValidationRule_08;
                    break;
                case 09000:
                    this.ErrorDescription = SR.ConfigError_09000;
                    this.ValidationRule = SR.ValidationRule_09;
                    break;
                case 10000:
                    this.ErrorDescription = SR.ConfigError_10000;
                    this.ValidationRule = SR.ValidationRule_10;
                    break;
                case 11000:
                    this.ErrorDescription = SR.ConfigError_11000;
                    this.ValidationRule = SR.ValidationRule_11;
                    break;
                case 12000:
                    this.ErrorDescription = SR.ConfigError_12000;
                    this.ValidationRule = SR.ValidationRule_12;
                    break;
                case 13000:
                    this.ErrorDescription = SR.ConfigError_13000;
                    this.ValidationRule = SR.ValidationRule_13;
                    break;
                case 14000:
                    this.ErrorDescription = SR.ConfigError_14000;
                    this.ValidationRule = SR.ValidationRule_14;
                    break;
                case 15000:
                    this.ErrorDescription = SR.ConfigError_15000;
                    this.ValidationRule = SR.ValidationRule_15;
                    break;
                case 16000:
                    this.ErrorDescription = SR.ConfigError_16000;
                    this.ValidationRule = SR.ValidationRule_16;
                    break;
                case 17000:
                    this.ErrorDescription = SR.ConfigError_17000;
                    this.ValidationRule = SR.ValidationRule_17;
                    break;
                
                // These two codes sit outside the numbered rules: 30000 reports no rule, and 31000
                // points at the BrokenRpf rule text.
                case 30000:
                    this.ErrorDescription = SR.ConfigError_30000;
                    this.ValidationRule = SR.ValidationRule_None;
                    break;
                case 31000:
                    this.ErrorDescription = SR.ConfigError_31000;
                    this.ValidationRule = SR.ValidationRule_BrokenRpf;
                    break;
                default:
                    // Unlisted codes still get a description: the code is passed as format
                    // argument {0} to the UnknownCode text, and no rule is named.
                    this.ErrorDescription = string.Format(SR.ConfigError_UnknownCode, errorCode);
                    this.ValidationRule = SR.ValidationRule_None;
                    break;
            }
        }

        /// <summary>
        /// Looks up this error's Location in the given table and stores the caption found. A
        /// missing key yields a fallback such as "42: unknown location" for Location 42. Each call
        /// overwrites the previous caption, so it can be called again with a fresh table.
        /// </summary>
        public void UpdateLocationCaption(Dictionary<uint, string> locationsAndCaptions)
        {
            string locationCaption;
            if (locationsAndCaptions.TryGetValue(this.Location, out locationCaption) == true)
            {
                this.LocationCaption = locationCaption;
            }
            else
            {
                this.LocationCaption = string.Format("{0}: unknown location", this.Location);
            }
        }
        
    }
}
