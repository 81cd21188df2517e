using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

// Types of the EtherCAT slave information (ESI, EtherCATInfo) schema, and of the object dictionary file
// (EtherCATDict) an ESI profile can name, that the ESI descriptions, the drive menu merge and ESI reader
// (148) and the object viewer (063) use, in the shape xsd gives them; only the members callers use.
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
        /// <remarks/>
        public DeviceTypeType Type { get; set; }

        /// <remarks/>
        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        /// <remarks/>
        [XmlElement("Profile")]
        public ProfileType[] Profile { get; set; }

        /// <remarks/>
        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        /// <remarks/>
        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }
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
        public ObjectInfoType Info { get; set; }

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
        public AccessType Access { get; set; }

        /// <remarks/>
        public ObjectTypeFlagsPdoMapping PdoMapping { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public bool PdoMappingSpecified { get; set; }

        /// <remarks/>
        public string Attribute { get; set; }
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
        public string BaseType { get; set; }

        /// <remarks/>
        public int BitSize { get; set; }

        /// <remarks/>
        [XmlElement("ArrayInfo", typeof(ArrayInfoType))]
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

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class AccessType
    {
        /// <remarks/>
        [XmlAttribute]
        public AccessTypeReadRestrictions ReadRestrictions { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public bool ReadRestrictionsSpecified { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public AccessTypeWriteRestrictions WriteRestrictions { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public bool WriteRestrictionsSpecified { get; set; }

        /// <remarks/>
        [XmlText]
        public string Value { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ArrayInfoType
    {
        /// <remarks/>
        [XmlElement(DataType = "integer")]
        public string LBound { get; set; }

        /// <remarks/>
        [XmlElement(DataType = "integer")]
        public string Elements { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ObjectInfoType
    {
        /// <remarks/>
        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultString", typeof(string))]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MaxData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("MaxValue", typeof(string))]
        [XmlElement("MinData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("MinValue", typeof(string))]
        [XmlElement("SubItem", typeof(ObjectInfoTypeSubItem))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        /// <remarks/>
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ObjectInfoTypeSubItem
    {
        /// <remarks/>
        public string Name { get; set; }

        /// <remarks/>
        public ObjectInfoType Info { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class DictionaryType
    {
        /// <remarks/>
        [XmlArrayItem("DataType", IsNullable = false)]
        public DataTypeType[] DataTypes { get; set; }

        /// <remarks/>
        [XmlArrayItem("Object", IsNullable = false)]
        public ObjectType[] Objects { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ProfileType
    {
        /// <remarks/>
        public string DictionaryFile { get; set; }

        /// <remarks/>
        public DictionaryType Dictionary { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class PdoType
    {
        /// <remarks/>
        public PdoTypeIndex Index { get; set; }

        /// <remarks/>
        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        /// <remarks/>
        [XmlElement("Entry")]
        public PdoTypeEntry[] Entry { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class PdoTypeIndex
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
    public class PdoTypeEntry
    {
        /// <remarks/>
        public EntryTypeIndex Index { get; set; }

        /// <remarks/>
        [XmlElement("Name")]
        public NameType[] Name { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class EntryTypeIndex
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
    public class DeviceTypeType
    {
        /// <remarks/>
        [XmlAttribute]
        public string ProductCode { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public string RevisionNo { get; set; }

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
    public class EtherCATInfoDescriptions
    {
        /// <remarks/>
        [XmlArrayItem("Device", IsNullable = false)]
        public EtherCATInfoDescriptionsDevice[] Devices { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EtherCATInfo
    {
        /// <remarks/>
        public EtherCATInfoDescriptions Descriptions { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EtherCATDict
    {
        /// <remarks/>
        public DictionaryType Dictionary { get; set; }
    }
}
