/*
 * Turns XML attributes and child element text into typed values under uniform failure rules.
 * Required readers throw MissingAttributeException or MissingElementException when the node is
 * absent. The OrDefault readers substitute a caller value, and the nullable reader returns null.
 * In every case, text that is present but does not parse as the wanted type throws
 * ValueParsingException instead of falling back. Element readers all go through GetElement.
 */
using FenveZa.Packages.Exceptions;
using FenveZa.Utils;
using System;
using System.Xml.Linq;

namespace FenveZa.Packages
{
    static class ParsingUtility
    {
        internal static string ParseStringAttribute(XElement element, string attributeName, string errorMessage)
        {
            return element.Attribute(attributeName)?.Value ?? throw new MissingAttributeException(errorMessage);
        }

        /// <summary>
        /// The error message names the element by its Name attribute when there is one. Without it
        /// the null prints as nothing, e.g. "Invalid Product input for : 'x1' is not a valid
        /// integer."
        /// </summary>
        internal static int ParseIntAttribute(XElement element, string attributeName, string errorMessage)
         {
             var value = element.Attribute(attributeName)?.Value ?? throw new MissingAttributeException(errorMessage);
             // With no culture argument, int.TryParse uses the current culture and accepts
             // surrounding whitespace and a leading sign, so " -3 " parses to -3. A value like
             // "3.0" fails.
             if (int.TryParse(value, out var intValue))
                 return intValue;
 
             throw new ValueParsingException(
                 $"Invalid {attributeName} input for {element.Attribute("Name")?.Value}: '{value}' is not a valid integer.");
         }
 
         internal static bool ParseBoolAttribute(XElement element, string attributeName, string errorMessage)
         {
             var value = element.Attribute(attributeName)?.Value ?? throw new MissingAttributeException(errorMessage);
             // bool.TryParse accepts only true or false, in any letter case and with surrounding
             // whitespace. "1" or "yes" throw.
             if (bool.TryParse(value, out var boolValue))
                 return boolValue;
 
             throw new ValueParsingException(
                 $"Invalid {attributeName} input for {element.Attribute("Name")?.Value}: '{value}' is not a valid boolean.");
         }
 
         internal static SemanticVersion ParseVersionAttribute(XElement element, string attributeName, string errorMessage)
         {
             var value = element.Attribute(attributeName)?.Value ?? throw new MissingAttributeException(errorMessage);
             return new SemanticVersion(value);
         }
 
         /// <summary>
         /// Only an absent attribute yields the default. An empty or malformed value still throws,
         /// so NumberOfRetries="" is an error, not the default.
         /// </summary>
         internal static int ParseIntAttributeOrDefault(XElement element, string attributeName, int defaultValue)
         {
             var value = element.Attribute(attributeName)?.Value;
             if (value == null)
                 return defaultValue;
 
             if (int.TryParse(value, out var intValue))
                 return intValue;
 
             throw new ValueParsingException(
                 $"Invalid {attributeName} input for {element.Attribute("Name")?.Value}: '{value}' is not a valid integer.");
         }
 
         internal static bool ParseBoolAttributeOrDefault(XElement element, string attributeName, bool defaultValue)
         {
             var value = element.Attribute(attributeName)?.Value;
             if (value == null)
                 return defaultValue;
 
             if (bool.TryParse(value, out var boolValue))
                 return boolValue;
 
             throw new ValueParsingException(
                 $"Invalid {attributeName} input for {element.Attribute("Name")?.Value}: '{value}' is not a valid boolean.");
         }
 
         /// <summary>
         /// An attribute that is present but empty returns the empty string, not the default.
         /// </summary>
         internal static string ParseStringAttributeOrDefault(XElement element, string attributeName, string defaultValue)
         {
             return element.Attribute(attributeName)?.Value ?? defaultValue;
         }
 
         /// <summary>
         /// Lets callers tell an omitted attribute apart from any integer, including 0.
         /// </summary>
         internal static int? ParseIntAttributeOrNullIfOmitted(XElement element, string attributeName)
         {
             var value = element.Attribute(attributeName)?.Value;
             if (value == null)
                 return null;
 
             if (int.TryParse(value, out var intValue))
                 return intValue;
 
             throw new ValueParsingException(
                 $"Invalid {attributeName} input for {element.Attribute("Name")?.Value}: '{value}' is not a valid integer.");
         }
 
         internal static string ParseStringElementValue(XElement parentElement, string childElementName)
         {
             // XElement.Value joins all descendant text, so an empty element yields an empty
             // string rather than an error.
             var value = GetElement(parentElement, childElementName).Value;
             return value;
         }
 
         internal static int ParseIntElementValue(XElement parentElement, string childElementName)
         {
             var value = GetElement(parentElement, childElementName).Value;

             if (int.TryParse(value, out var intValue))
                 return intValue;

             throw new ValueParsingException($"Invalid input for {childElementName}: '{value}' is not a valid integer.");
         }

         internal static bool ParseBoolElementValue(XElement parentElement, string childElementName)
         {
             var value = GetElement(parentElement, childElementName).Value;

             if (bool.TryParse(value, out var boolValue))
                 return boolValue;

             throw new ValueParsingException($"Invalid  input for {childElementName}: '{value}' is not a valid boolean.");
         }

         internal static SemanticVersion ParseVersionElementValue(XElement parentElement, string childElementName)
         {
             var value = GetElement(parentElement, childElementName).Value;

             return new SemanticVersion(value);
         }

         internal static XElement GetElement(XElement parentElement, string childElementName)
         {
             return parentElement.Element(childElementName) ?? throw new MissingElementException($"No {childElementName} element found in {parentElement.Name}.");
         }

         /// <summary>
         /// Looks exactly one level below the root, whatever the root is named. For example,
         /// Compatibility is found in &lt;Script&gt;&lt;Compatibility/&gt;&lt;/Script&gt; but not
         /// when nested deeper.
         /// </summary>
         internal static XElement GetRootElement(XDocument xmlDoc, string rootElementName)
         {
             return xmlDoc.Root?.Element(rootElementName) ?? throw new MissingElementException($"No {rootElementName} element found.");
         }
    }
}
