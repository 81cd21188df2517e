/*
 * Holds one binding as four integers, read from XML attributes and serialized under the contract
 * names Menu, Parameter, Update and Mask. The internal constructor leaves every field at zero.
 * Load then fills the fields from a single element, rejecting it when Menu or Parameter is missing
 * and treating Update and Mask as optional.
 */
using System;
using System.Xml.Linq;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace FenveZa.DatabaseServices
{
    [DataContract]
    public class Binding
    {
        [DataMember(Name = "Menu")]
        int _menu;
        [DataMember(Name = "Parameter")]
        int _parameter;
        [DataMember(Name = "Update")]
        int _update;
        [DataMember(Name = "Mask")]
        int _mask;

        internal Binding()
        {
        }

        /// <summary>
        /// Attributes are read in the order Menu, Parameter, Update, Mask, so a failure on one
        /// leaves the later properties unchanged. Convert.ToInt32 throws FormatException for text
        /// such as "abc" and OverflowException for "99999999999".
        /// </summary>
        internal void Load(XElement element)
        {
            XAttribute attr;
            attr = element.Attribute("Menu");
            if(attr == null)
            {
                throw new DeviceServicesException( "Menu attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            }
            Menu = Convert.ToInt32(attr.Value);
            attr = element.Attribute("Parameter");
            if(attr == null)
            {
                throw new DeviceServicesException("Parameter attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            }
            Parameter = Convert.ToInt32(attr.Value);
            attr = element.Attribute("Update");
            // A missing Update or Mask is reset to 0 rather than kept, so reloading an element
            // without them clears the earlier values.
            if(attr != null)
            {
                Update = Convert.ToInt32(attr.Value);
            }
            else
            {
                Update = 0;
            }
            attr = element.Attribute("Mask");
            if (attr != null)
            {
                Mask = Convert.ToInt32(attr.Value);
            }
            else
            {
                Mask = 0;
            }
        }

        internal int Menu
        {
            get { return _menu; }
            set {_menu = value;}
        }

        internal int Parameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }

        internal int Update
        {
            get { return _update; }
            set { _update = value; }
        }

        internal int Mask
        {
            get { return _mask; }
            set { _mask = value; }
        }
    }
}
