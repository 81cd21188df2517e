using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Xml.Serialization;
using Microsoft.Win32;
using NLog;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.Services.Communications;
using FenveZa.Setup.Services.Devices.Brake;
using FenveZa.Setup.Services.Devices.Proxies;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Services.Devices.EtherCAT
{
    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum AccessTypeReadRestrictions
    {
        /// <remarks/>
        PreOp,

        /// <remarks/>
        PreOP,

        /// <remarks/>
        PreOP_SafeOP,

        /// <remarks/>
        PreOP_OP,

        /// <remarks/>
        SafeOP,

        /// <remarks/>
        SafeOP_OP,

        /// <remarks/>
        OP,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum AccessTypeWriteRestrictions
    {
        /// <remarks/>
        PreOp,

        /// <remarks/>
        PreOP,

        /// <remarks/>
        PreOP_SafeOP,

        /// <remarks/>
        PreOP_OP,

        /// <remarks/>
        SafeOP,

        /// <remarks/>
        SafeOP_OP,

        /// <remarks/>
        OP,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeMailboxAoEInitCmdTransition
    {
        /// <remarks/>
        IP,

        /// <remarks/>
        PS,

        /// <remarks/>
        SO,

        /// <remarks/>
        SP,

        /// <remarks/>
        OP,

        /// <remarks/>
        OS,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeMailboxCoEInitCmdTransition
    {
        /// <remarks/>
        IP,

        /// <remarks/>
        PS,

        /// <remarks/>
        SO,

        /// <remarks/>
        SP,

        /// <remarks/>
        OP,

        /// <remarks/>
        OS,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeMailboxEoEInitCmdTransition
    {
        /// <remarks/>
        IP,

        /// <remarks/>
        PS,

        /// <remarks/>
        SO,

        /// <remarks/>
        SP,

        /// <remarks/>
        OP,

        /// <remarks/>
        OS,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeMailboxSoEInitCmdTransition
    {
        /// <remarks/>
        IP,

        /// <remarks/>
        PS,

        /// <remarks/>
        SO,

        /// <remarks/>
        SP,

        /// <remarks/>
        OP,

        /// <remarks/>
        OS,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeSlotsIdentifyModuleBy
    {
        /// <remarks/>
        ModuleIdent,

        /// <remarks/>
        IdentityObjekt,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeTypeCheckProductCode
    {
        /// <remarks/>
        NONE,

        /// <remarks/>
        EQ,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeTypeCheckRevisionNo
    {
        /// <remarks/>
        NONE,

        /// <remarks/>
        EQ,

        /// <remarks/>
        EQ_OR_G,

        /// <remarks/>
        LW_EQ,

        /// <remarks/>
        LW_EQ_HW_EQ_OR_G,

        /// <remarks/>
        HW_EQ,

        /// <remarks/>
        HW_EQ_LW_EQ_OR_G,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DeviceTypeTypeCheckSerialNo
    {
        /// <remarks/>
        NONE,

        /// <remarks/>
        EQ,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum DiagnosticsTypeDiagMessageFlagsDiagClass
    {
        /// <remarks/>
        error,

        /// <remarks/>
        warning,

        /// <remarks/>
        information,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum EntryTypeDataTypeDScale
    {
        /// <remarks/>
        [XmlEnum("+/-10")]
        Item10,

        /// <remarks/>
        [XmlEnum("0-10")]
        Item010,

        /// <remarks/>
        [XmlEnum("0-20")]
        Item020,

        /// <remarks/>
        [XmlEnum("4-20")]
        Item420,

        /// <remarks/>
        [XmlEnum("0.1°")]
        Item01,

        /// <remarks/>
        [XmlEnum("0-10(16)")]
        Item01016,

        /// <remarks/>
        [XmlEnum("0-20(16)")]
        Item02016,

        /// <remarks/>
        [XmlEnum("4-20(16)")]
        Item42016,

        /// <remarks/>
        [XmlEnum("0.01°")]
        Item001,

        /// <remarks/>
        [XmlEnum("0-5")]
        Item05,

        /// <remarks/>
        [XmlEnum("0-15")]
        Item015,

        /// <remarks/>
        [XmlEnum("0-30")]
        Item030,

        /// <remarks/>
        [XmlEnum("0-50")]
        Item050,

        /// <remarks/>
        [XmlEnum("+/-5")]
        Item5,

        /// <remarks/>
        [XmlEnum("+/-2.5")]
        Item25,

        /// <remarks/>
        [XmlEnum("+/-20")]
        Item20,

        /// <remarks/>
        [XmlEnum("+/-100")]
        Item100,

        /// <remarks/>
        [XmlEnum("0-5(16)")]
        Item0516,

        /// <remarks/>
        [XmlEnum("0-30(16)")]
        Item03016,

        /// <remarks/>
        [XmlEnum("0-50(16)")]
        Item05016,

        /// <remarks/>
        [XmlEnum("+/-75mV")]
        Item75mV,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum EntryTypeDataTypeSwapData
    {
        /// <remarks/>
        Swap_HB_LB,

        /// <remarks/>
        Swap_HW_LW,

        /// <remarks/>
        Swap_HB_LB_HW_LW,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    public enum EtherCATPLoadType
    {
        /// <remarks/>
        SwitchingRegulator,

        /// <remarks/>
        Resistor,

        /// <remarks/>
        LowDropoutRegulator,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum InfoTypeExecutionUnitType
    {
        /// <remarks/>
        PRIMARY,

        /// <remarks/>
        SECONDARY,

        /// <remarks/>
        NONE,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum InfoTypePortType
    {
        /// <remarks/>
        MII,

        /// <remarks/>
        EBUS,

        /// <remarks/>
        NONE,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum InfoTypeStationAliasSupported
    {
        /// <remarks/>
        NO_SUPPORT,

        /// <remarks/>
        REGISTER_SUPPORT,

        /// <remarks/>
        PROCESSDATA_SUPPORT,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        /// <remarks/>
        Image16x14,

        /// <remarks/>
        ImageData16x14,

        /// <remarks/>
        ImageFile16x14,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType1
    {
        /// <remarks/>
        Image16x14,

        /// <remarks/>
        ImageData16x14,

        /// <remarks/>
        ImageFile16x14,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType2
    {
        /// <remarks/>
        Image16x14,

        /// <remarks/>
        ImageData16x14,

        /// <remarks/>
        ImageFile16x14,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType3
    {
        /// <remarks/>
        Image16x14,

        /// <remarks/>
        ImageData16x14,

        /// <remarks/>
        ImageFile16x14,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType4
    {
        /// <remarks/>
        Data,

        /// <remarks/>
        DataString,

        /// <remarks/>
        DataUDINT,

        /// <remarks/>
        DataUINT,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType5
    {
        /// <remarks/>
        Image16x14,

        /// <remarks/>
        ImageData16x14,

        /// <remarks/>
        ImageFile16x14,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType6
    {
        /// <remarks/>
        Image16x14,

        /// <remarks/>
        ImageData16x14,

        /// <remarks/>
        ImageFile16x14,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        /// <remarks/>
        DefaultData,

        /// <remarks/>
        DefaultString,

        /// <remarks/>
        DefaultValue,

        /// <remarks/>
        MaxValue,

        /// <remarks/>
        MinValue,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        /// <remarks/>
        DefaultData,

        /// <remarks/>
        DefaultString,

        /// <remarks/>
        DefaultValue,

        /// <remarks/>
        MaxData,

        /// <remarks/>
        MaxValue,

        /// <remarks/>
        MinData,

        /// <remarks/>
        MinValue,

        /// <remarks/>
        SubItem,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType2
    {
        /// <remarks/>
        BootStrap,

        /// <remarks/>
        ByteSize,

        /// <remarks/>
        Category,

        /// <remarks/>
        ConfigData,

        /// <remarks/>
        Data,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum ModuleTypeMailboxCoEInitCmdTransition
    {
        /// <remarks/>
        IP,

        /// <remarks/>
        PS,

        /// <remarks/>
        SO,

        /// <remarks/>
        SP,

        /// <remarks/>
        OP,

        /// <remarks/>
        OS,
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum ObjectTypeFlagsCategory
    {
        /// <remarks/>
        m,

        /// <remarks/>
        o,

        /// <remarks/>
        c,
    }
}

namespace FenveZa.Setup.Parameters
{
    /// <summary>
    /// A convenience class to store a parameter number and a value
    /// </summary>
    public class ParameterNumberAndValue
    {
        public ParameterNumber Id { get; }

        public PValue Value { get; set; }

        public ParameterNumberAndValue(int slot, int menu, int parameter)
        {
            Id = new ParameterNumber(slot, menu, parameter);
        }

        public ParameterNumberAndValue(int slot, int menu, int parameter, PValue value)
            : this(slot, menu, parameter)
        {
            Value = value;
        }

        public ParameterNumberAndValue(ParameterNumber number, PValue value)
        {
            Id = number;
            Value = value;
        }
    }

    /// <summary>
    /// A convenience class to store a parameter number 
    /// </summary>
    public class ParameterNumber
    {
        public int Slot { get; }

        public int Menu { get; }

        public int Parameter { get; }

        public ParameterNumber(int slot, int menu, int parameter)
        {
            Slot = slot;
            Menu = menu;
            Parameter = parameter;
        }
    }
}

namespace FenveZa.Setup.Services.Communications
{
    /// <summary>
    /// The EventArgs of the ConnectionFound event
    /// </summary>
    public class ConnectionFoundArgs : EventArgs
    {
        public IConnection Connection { get; }

        public ConnectionFoundArgs(IConnection connection)
        {
            Connection = connection;
        }
    }
}

namespace FenveZa.Setup.Services.Devices.Brake
{
    /// <summary>
    /// Holds brake ratings read from the brake rating database
    /// </summary>
    public class BrakeDataEntry
    {
        public int Model { get; set; }

        public double MinimumResistance { get; set; }

        public double InstantaneousPowerRating { get; set; }

        public double ContinuousPowerRating { get; set; }
    }
}
