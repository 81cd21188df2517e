/*
 * Wraps an arbitrary object as a named attribute. Only a KeyValuePair of two strings yields a key
 * and value; any other object gives an empty name and the caller's default. GetValueAsInt32 builds
 * on GetValueAsString.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Scope
{
    internal class Attribute
    {
        private Object _dynamicElement = null;
        public string Name
        {
            get
            {
                try
                {
                    if (_dynamicElement is KeyValuePair<string, string>)
                    {
                        var kvp = (KeyValuePair<string, string>)_dynamicElement;
                        return kvp.Key;
                    }
                }
                catch (Exception){}
                return "";
            }
        }
        public string GetValueAsString(string defaultValue = "")
        {
            try
            {
                if (_dynamicElement is KeyValuePair<string, string>)
                {
                    var kvp = (KeyValuePair<string, string>)_dynamicElement;
                    return kvp.Value;
                }
            }
            catch (Exception){}
            return defaultValue;
        }
        public int GetValueAsInt32(int defaultValue = 0)
        {
            try
            {
                // The default is passed in as text, so a non-pair element parses back to it. "12"
                // gives 12, while "abc" throws in Parse and the catch returns defaultValue.
                return Int32.Parse(GetValueAsString(defaultValue.ToString()));
            }
            catch (Exception){}
            return defaultValue;
        }
        public Attribute(Object dynamicElement)
        {
            _dynamicElement = dynamicElement;
        }
    }
}
