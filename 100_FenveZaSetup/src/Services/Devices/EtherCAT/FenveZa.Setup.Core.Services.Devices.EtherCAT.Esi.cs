using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace FenveZa.Setup.Services.Devices.EtherCAT
{
    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptionsGroup : GroupType
    {
        private int sortOrderField;

        private bool sortOrderFieldSpecified;

        private string parentGroupField;

        /// <remarks/>
        [XmlAttribute]
        public int SortOrder
        {
            get { return this.sortOrderField; }
            set { this.sortOrderField = value; }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool SortOrderSpecified
        {
            get { return this.sortOrderFieldSpecified; }
            set { this.sortOrderFieldSpecified = value; }
        }

        /// <remarks/>
        [XmlAttribute]
        public string ParentGroup
        {
            get { return this.parentGroupField; }
            set { this.parentGroupField = value; }
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptionsDevice : DeviceType
    {
        private bool invisibleField;

        private bool invisibleFieldSpecified;

        private string physicsField;

        private string crc32Field;

        /// <remarks/>
        [XmlAttribute]
        public bool Invisible
        {
            get { return this.invisibleField; }
            set { this.invisibleField = value; }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool InvisibleSpecified
        {
            get { return this.invisibleFieldSpecified; }
            set { this.invisibleFieldSpecified = value; }
        }

        /// <remarks/>
        [XmlAttribute]
        public string Physics
        {
            get { return this.physicsField; }
            set { this.physicsField = value; }
        }

        /// <remarks/>
        [XmlAttribute]
        public string Crc32
        {
            get { return this.crc32Field; }
            set { this.crc32Field = value; }
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptionsModule : ModuleType
    {
        private string crc32Field;

        /// <remarks/>
        [XmlAttribute]
        public string Crc32
        {
            get { return this.crc32Field; }
            set { this.crc32Field = value; }
        }
    }
}
