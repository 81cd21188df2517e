namespace FenveZa.Setup.Services.Devices.EtherCAT {
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SlotTypeTreeView {
        
        /// <remarks/>
        SLOTGROUP,
        
        /// <remarks/>
        SLOT,
        
        /// <remarks/>
        PDO,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsCategory {
        
        /// <remarks/>
        m,
        
        /// <remarks/>
        o,
        
        /// <remarks/>
        c,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsPdoMapping {
        
        /// <remarks/>
        T,
        
        /// <remarks/>
        R,
        
        /// <remarks/>
        TR,
        
        /// <remarks/>
        RT,
        
        /// <remarks/>
        t,
        
        /// <remarks/>
        r,
        
        /// <remarks/>
        tr,
        
        /// <remarks/>
        rt,
        
        /// <remarks/>
        T0,
        
        /// <remarks/>
        T1,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsSafetyMapping {
        
        /// <remarks/>
        si,
        
        /// <remarks/>
        SI,
        
        /// <remarks/>
        so,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        sio,
        
        /// <remarks/>
        SIO,
        
        /// <remarks/>
        sp,
        
        /// <remarks/>
        SP,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsSdoAccess {
        
        /// <remarks/>
        CompleteAccess,
        
        /// <remarks/>
        SubIndexAccess,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsPdoMapping {
        
        /// <remarks/>
        T,
        
        /// <remarks/>
        R,
        
        /// <remarks/>
        TR,
        
        /// <remarks/>
        RT,
        
        /// <remarks/>
        t,
        
        /// <remarks/>
        r,
        
        /// <remarks/>
        tr,
        
        /// <remarks/>
        rt,
        
        /// <remarks/>
        T3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsTransition {
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        PS,
        
        /// <remarks/>
        SO,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsSafetyMapping {
        
        /// <remarks/>
        si,
        
        /// <remarks/>
        SI,
        
        /// <remarks/>
        so,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        sio,
        
        /// <remarks/>
        SIO,
        
        /// <remarks/>
        sp,
        
        /// <remarks/>
        SP,
    }
}
