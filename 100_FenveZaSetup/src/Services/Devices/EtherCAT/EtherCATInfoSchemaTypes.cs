using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

// Types of the EtherCAT slave information (ESI, EtherCATInfo) schema that the ESI descriptions and
// the drive menu merge (148) use, in the shape xsd gives them; only the members callers use.
namespace FenveZa.Setup.Services.Devices.EtherCAT
{
    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GroupType
    {
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class DeviceType
    {
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ModuleType
    {
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class NameType
    {
        /// <remarks/>
        [XmlText]
        public string Value { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ObjectType
    {
        /// <remarks/>
        public ObjectTypeIndex Index { get; set; }

        /// <remarks/>
        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        /// <remarks/>
        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        /// <remarks/>
        public string Type { get; set; }

        /// <remarks/>
        public int BitSize { get; set; }

        /// <remarks/>
        public ObjectTypeFlags Flags { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ObjectTypeIndex
    {
        /// <remarks/>
        [XmlText]
        public string Value { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ObjectTypeFlags
    {
        /// <remarks/>
        public ObjectTypeFlagsPdoMapping PdoMapping { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public bool PdoMappingSpecified { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class DataTypeType
    {
        /// <remarks/>
        public string Index { get; set; }

        /// <remarks/>
        public string Name { get; set; }

        /// <remarks/>
        public int BitSize { get; set; }

        /// <remarks/>
        [XmlElement("SubItem", typeof(SubItemType))]
        public object[] Items { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SubItemType
    {
        /// <remarks/>
        public string SubIdx { get; set; }

        /// <remarks/>
        public string Name { get; set; }

        /// <remarks/>
        [XmlElement("DisplayName")]
        public NameType[] DisplayName { get; set; }

        /// <remarks/>
        public string Type { get; set; }

        /// <remarks/>
        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        /// <remarks/>
        public int BitSize { get; set; }

        /// <remarks/>
        public int BitOffs { get; set; }

        /// <remarks/>
        public SubItemTypeFlags Flags { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class SubItemTypeFlags
    {
        /// <remarks/>
        public SubItemTypeFlagsAccess Access { get; set; }

        /// <remarks/>
        public SubItemTypeFlagsPdoMapping PdoMapping { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class SubItemTypeFlagsAccess
    {
        /// <remarks/>
        [XmlText]
        public string Value { get; set; }
    }
}
