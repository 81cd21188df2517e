/*
 * Defines two enumerations, result codes for control methods where zero means success and
 * parameter info options, with warning 1591 about missing XML comments switched off.
 */
#pragma warning disable 1591

namespace ValsaLia {
    /// <summary>
///Error codes that can be returned by control methods
///</summary>
    public enum __MIDL___MIDL_itf_MeldeTia_0000_0002_0001 {
        Success = 0,
        
        ErrorTimeout = 1,
        
        ErrorUnknown = 2,
        
        ErrorReadOnly = 3,
        
        ErrorWriteOnly = 4,
        
        ErrorOverrange = 5,
        
        /// <summary>
        /// Values 6 through 9 are left unassigned.
        /// </summary>
        ErrorGeneralFail = 10,
    }

    public enum __MIDL___MIDL_itf_MeldeTia_0000_0002_0002 {
        ParamInfoNone = 0,
        
        ParamInfoNotifyOfUpdates = 1,
        
        ParamInfoAddToDataLoop = 2,
    }
}
