namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    using DynamicExpresso;
    using System;
    using System.Diagnostics;
    using System.Xml.Linq;

    /// <summary>
    /// Defines a database expression.
    /// </summary>
    internal record DatabaseExpression
    {
        /// <summary>Initializes a new instance of the <see cref="DatabaseExpression"/> class using the specified database file element.</summary>
        /// <param name="element">The database file element.</param>
        internal DatabaseExpression(XElement element)
        {
            // Value is stored as raw text, and nothing here parses or evaluates it.
            this.Load(element);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        internal string Value { get; private set; }

        /// <summary>
        /// Loads the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        private void Load(XElement element)
        {
            // A missing Value attribute throws during construction, so every instance that is
            // created has Value set.
            XAttribute valueAttribute = element.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            this.Value = valueAttribute.Value;
        }
    }
}
