using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// The database condition.
    /// </summary>
    internal record DatabaseCondition
    {
        /// <summary>
        /// The property.
        /// </summary>
        private string property;

        /// <summary>
        /// The operation.
        /// </summary>
        private string operation;

        /// <summary>
        /// The name.
        /// </summary>
        private string condName;

        /// <summary>
        /// The conditions.
        /// </summary>
        private readonly List<DatabaseCondition> conditions;

        /// <summary>
        /// The expression.
        /// </summary>
        private DatabaseExpression expression;

        /// <summary>
        /// Initialises a new instance of the <see cref="DatabaseCondition"/> class.
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        internal DatabaseCondition(XElement element)
        {
            // The list must exist before Load runs, because Load adds nested conditions to it.
            // Record equality compares this list by reference, so separately loaded conditions are
            // not equal.
            this.conditions = new List<DatabaseCondition>(0);
            this.Load(element);
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        internal string Property
        {
            get => this.property;

            private set => this.property = value;
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        internal string Operation
        {
            get => this.operation;

            private set => this.operation = value;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        internal string Name
        {
            get => this.condName;

            private set => this.condName = value;
        }

        /// <summary>
        /// Gets the conditions.
        /// </summary>
        internal List<DatabaseCondition> Conditions => this.conditions;

        /// <summary>
        /// Gets the expression.
        /// </summary>
        internal DatabaseExpression Expression
        {
            get => this.expression;

            private set => this.expression = value;
        }

        /// <summary>
        /// The load.
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        /// <exception cref="DeviceServicesException">
        /// </exception>
        private void Load(XElement element)
        {
            // Property is the only required attribute. If it is absent, loading stops before Op,
            // Name or child elements are read.
            this.Property = (element.Attribute("Property")
                             ?? throw new DeviceServicesException(
                                     "Property attribute missing",
                                     System.Diagnostics.TraceEventType.Error,
                                     DeviceServicesException.EventId.Loading)).Value;

            // Op and Name fall back to an empty string rather than null.
            XAttribute count = element.Attribute("Op");
            this.Operation = count != null ? count.Value : string.Empty;

            count = element.Attribute("Name");
            this.Name = count != null ? count.Value : string.Empty;

            // Each direct If child becomes a nested condition, built recursively and kept in
            // document order. Deeper If elements are loaded by their own parent.
            foreach (XElement item in element.Elements("If"))
            {
                this.conditions.Add(new DatabaseCondition(item));
            }

            // Only the first Expression child is used. With none, Expression stays null.
            XElement xExpression = element.Element("Expression");
            if (xExpression != null)
            {
                this.expression = new DatabaseExpression(xExpression);
            }
        }
    }
}
