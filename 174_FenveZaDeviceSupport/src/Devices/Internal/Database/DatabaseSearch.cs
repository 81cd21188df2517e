/*
 * Finds the parameters of one menu that match a filter string and returns a reference to each
 * match. GetParameters first clears the two filter lists and fills them again from the string with
 * ParseSearchString. It then tests every parameter with SearchParameter. Property terms are
 * checked in the order they were given, and group terms are checked after them. Captions and
 * enumeration texts are read from the language table by the integer index stored in the property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// Class used to perform filtered search of parameters.
    /// </summary>
    internal class DatabaseSearch
    {
        #region Consts

        /// <summary>
        /// Filter keys the search string recognises, compared case-insensitively with the invariant
        /// culture; MacroName is also the key given to a bare term that has no '='.
        /// </summary>
        private const string Group = "Group";
        private const string Name = "Name";
        private const string StartName = "StartName";
        private const string Number = "Number";
        private const string MacroName = "MacroName";

        #endregion

        #region Private members

        /// <summary>
        /// Copied unchanged into every returned reference.
        /// </summary>
        private readonly string _menuName;
        private readonly IDictionary<string, DatabaseParameter> _parameterDictionary;
        /// <summary>
        /// Indexed by the integer stored in a Caption or enumeration property to get its display
        /// text.
        /// </summary>
        private readonly DatabaseLanguage _language;

        /// <summary>
        /// Filter state shared by ParseSearchString and SearchParameter; it is rebuilt on every
        /// GetParameters call.
        /// </summary>
        private readonly List<DatabaseGroup> _groupArg = new List<DatabaseGroup>();
        private readonly List<Tuple<string, string>> _propertiesArg = new List<Tuple<string, string>>();

        #endregion

        #region Constructors

        internal DatabaseSearch(string menuName, IDictionary<string, DatabaseParameter> parameterDictionary, DatabaseLanguage language)
        {
            _menuName             = menuName;
            _parameterDictionary  = parameterDictionary;
            _language             = language;
        }

        #endregion

        #region Methods

        #region Internal

        /// <summary>
        /// Search parameters using filter information.
        /// </summary>
        /// <param name="searchString">Filter information.</param>
        /// <returns>List of parameters.</returns>
        internal List<DatabaseParameterReference> GetParameters(string searchString)
        {
            var ret = new List<DatabaseParameterReference>();

            // Clearing before parsing keeps terms from an earlier search out of this one, and
            // SearchParameter relies on the lists being filled first.
            _groupArg.Clear();
            _propertiesArg.Clear();
            ParseSearchString(searchString);

            // Results follow the dictionary's enumeration order.
            foreach (var parameter in _parameterDictionary.Values)
            {
                if (SearchParameter(parameter))
                {
                    ret.Add(new DatabaseParameterReference(_menuName, parameter.Name));
                }
            }

            return ret;
        }

        #endregion

        #region Private methods & functions

        /// <summary>
        /// Parse search string.
        /// </summary>
        /// <param name="searchString">Search string.</param>
        private void ParseSearchString(string searchString)
        {
            var delimiter = new[] { '&' };
            var subDelimiter = new[] { '=' };

            // Collapses doubled separators, so "Number==5&&Foo" parses like "Number=5&Foo" and
            // gives (Number, 5) and (MacroName, Foo).
            searchString = searchString.Replace("&&", "&");
            searchString = searchString.Replace("==", "=");

            foreach (var single in searchString.Split(delimiter))
            {
                var subArray = single.Split(subDelimiter);

                // A term that still has more than one '=' splits into three or more parts and is
                // dropped without error.
                if (subArray.Length == 2)
                {
                    // Group terms go to their own list and are tested only after all property
                    // terms.
                    if (String.Compare(subArray[0], Group, true, CultureInfo.InvariantCulture) == 0)
                    {
                        _groupArg.Add(new DatabaseGroup(subArray[1]));
                    }
                    else
                    {
                        _propertiesArg.Add(Tuple.Create(subArray[0], subArray[1]));
                    }
                }
                else if (subArray.Length == 1)
                {
                    _propertiesArg.Add(Tuple.Create(MacroName, subArray[0]));
                }
            }
        }

        /// <summary>
        /// Check if parameter match filter information.
        /// </summary>
        /// <param name="parameter">Parameter to check from the filter.</param>
        /// <returns><c>true</c> if parameter match filter, <c>false</c> otherwise</returns>
        private bool SearchParameter(DatabaseParameter parameter)
        {
            // Set only when a StartName, Name, Number or group term matches, so a filter with none
            // of these leaves it false.
            var available = false;

            foreach (var item in _propertiesArg)
            {
                // A MacroName term settles the result at once by comparing the parameter name
                // under current-culture rules, and any terms after it, including group terms, are
                // ignored.
                if (string.Compare(item.Item1, MacroName, true, CultureInfo.InvariantCulture) == 0)
                {
                    return parameter.Name.Equals(item.Item2, StringComparison.CurrentCultureIgnoreCase);
                }

                if (String.Compare(item.Item1, StartName, true, CultureInfo.InvariantCulture) == 0)
                {
                    // Caption holds an index into _language, not text, and Convert.ToInt32 throws
                    // FormatException if the value is not numeric; a parameter with no usable
                    // caption fails the term.
                    var prop = parameter.Properties.Find(DatabaseProperty.ByName("Caption"));
                    if ((prop != null) && (!String.IsNullOrEmpty(prop.Value)))
                    {
                        var caption = _language[Convert.ToInt32(prop.Value)];
                        if (caption != null)
                        {
                            // Prefix test: StartName=Mot matches the caption "Motor speed".
                            if (caption.StartsWith(item.Item2, true, CultureInfo.InvariantCulture))
                            {
                                available = true;
                                continue;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }
 
                if (String.Compare(item.Item1, Name, true, CultureInfo.InvariantCulture) == 0)
                {
                    var prop = parameter.Properties.Find(DatabaseProperty.ByName("Caption"));
                    if ((prop != null) && (!String.IsNullOrEmpty(prop.Value)))
                    {
                        var caption = _language[Convert.ToInt32(prop.Value)];
                        if (caption != null)
                        {
                            // Equality test on the whole caption, ignoring case.
                            if (String.Compare(item.Item2, caption, true, CultureInfo.InvariantCulture) == 0)
                            {
                                available = true;
                                continue;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                if (String.Compare(item.Item1, Number, true, CultureInfo.InvariantCulture) == 0)
                {
                    // Compared as text with the number's current-culture string.
                    if (String.Compare(item.Item2, parameter.Number.ToString(), true, CultureInfo.InvariantCulture) == 0)
                    {
                        available = true;
                        continue;
                    }

                    return false;
                }

                // Any other key is looked up among the parameter's properties by name; if no
                // property has that name, the term is skipped and neither passes nor fails the
                // parameter.
                foreach (var prop in parameter.Properties)
                {
                    if (String.Compare(item.Item1, prop.Name, true, CultureInfo.InvariantCulture) == 0)
                    {
                        // For an enumeration, a non-numeric value is compared with the language
                        // text at the stored index, while a numeric value falls through to the raw
                        // comparison.
                        if ((prop.Type == PropertyType.Enumeration) && (!Int32.TryParse(item.Item2, out _)))
                        {
                            var key = _language[Convert.ToInt32(prop.Value)];
                            return String.Compare(item.Item2, key, true, CultureInfo.InvariantCulture) == 0;
                        }

                        if (prop.Type == PropertyType.Boolean)
                        {
                            // Boolean properties store "1" or "0", so "true" and "false" are
                            // mapped onto those values; any other text falls through to the raw
                            // comparison.
                            if (String.Equals(item.Item2, "true", StringComparison.InvariantCultureIgnoreCase))
                            {
                                return prop.Value == "1";
                            }

                            if (String.Equals(item.Item2, "false", StringComparison.InvariantCultureIgnoreCase))
                            {
                                return prop.Value == "0";
                            }
                        }

                        // The first property with a matching name decides the whole result, so
                        // later terms and group terms are never checked.
                        return String.Compare(item.Item2, prop.Value, true, CultureInfo.InvariantCulture) == 0;
                    }
                }
            }

            // Each group term must appear among the parameter's groups, as judged by
            // GroupComparer; one missing group rejects the parameter.
            var comparer = new GroupComparer();
            foreach (var item in _groupArg)
            {
                if (parameter.Groups.Contains(item, comparer))
                {
                    available = true;
                    continue;
                }

                return false;
            }

            // Example: "Group=Motor&Number=12" gives true only for parameter 12 when it is in
            // group Motor.
            return available;
        }

        #endregion

        #endregion
    }
}
