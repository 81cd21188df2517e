/*
 * Builds a tree of conditions from XML, where each node holds a property name, an optional
 * operation and name, nested If children and an optional expression. Load reads one element and
 * recurses into every If child, so the whole tree is built from its root element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace FenveZa.DatabaseServices
{
    [DataContract]
    public class Condition
    {
        [DataMember]
        internal string Property;
        [DataMember]
        internal string Operation;
        [DataMember]
        internal string Name;
        [DataMember]
        internal List<Condition> Conditions;
        [DataMember]
        internal Expression Expression;
        /// <summary>
        /// Conditions starts empty and Expression starts null, so a node that is never loaded has
        /// no children and no expression.
        /// </summary>
        internal Condition()
        {
            Conditions = new List<Condition>();
            Expression = null;
        }

        internal void Load(XElement element)
        {
            XAttribute attr;
            // Clearing first lets Load be called again on the same node without keeping children
            // from an earlier load.
            Conditions.Clear();

            attr = element.Attribute("Property");
            if (attr == null)
            {
                throw new DeviceServicesException("Property attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
            }
            Property = attr.Value;
            attr = element.Attribute("Op");
            if (attr != null)
            {
                Operation = attr.Value;
            }
            else
            {
                Operation = string.Empty;
            }
            attr = element.Attribute("Name");
            if (attr != null)
            {
                Name = attr.Value;
            }
            else
            {
                Name = string.Empty;
            }
            IEnumerable<XElement> conditionElements;
            conditionElements = element.Elements("If");
            foreach (XElement conditionElement in conditionElements)
            {
                Condition condition = new Condition();
                condition.Load(conditionElement);
                Conditions.Add(condition);
            }

            XElement expressionElement;
            expressionElement = element.Element("Expression");
            // An absent Expression element sets Expression back to null, replacing any expression
            // from an earlier load.
            if (expressionElement != null)
            {
                Expression = new Expression();
                Expression.Load(expressionElement);
            }
            else
            {
                Expression = null;
            }
        }
    }
}
