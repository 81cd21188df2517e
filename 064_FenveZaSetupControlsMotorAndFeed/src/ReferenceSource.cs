using System.ComponentModel;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    /// <summary>
    /// The sepcified sources for a user defined reference
    ///  </summary>
    public enum ReferenceSource
    {
        /// <summary>
        /// No driving source selected
        /// </summary>
        [Description("ReferenceSourceUnselectedDisplayString")]
        None,

        /// <summary>
        /// Reference is defined by a current at one of the user accessible analogue inputs
        /// </summary>
        [Description("AnalogInputCurrentDisplayString")]
        AnalogInputCurrent,

        /// <summary>
        /// Reference is defined by a voltage at one of the user accessible analogue inputs
        /// </summary>
        [Description("AnalogInputVoltageDisplayString")]
        AnalogInputVoltage,

        /// <summary>
        /// Reference is defined by one of the drive preset speed references
        /// </summary>
        [Description("PresetReferenceDisplayString")]
        PresetReference,

        /// <summary>
        /// Reference is defined by the drive keypad
        /// </summary>
        [Description("KeypadReferenceDisplayString")]
        KeypadReference,

        /// <summary>
        /// Reference is defined by the drive keypad (RTC)
        /// </summary>
        [Description("KeypadRefReferenceDisplayString")]
        KeypadRefReference,

        /// <summary>
        /// Reference is defined by the drive precision reference
        /// </summary>
        [Description("PrecisionReferenceDisplayString")]
        PrecisionReference,

        /// <summary>
        /// Drive motion control system is commanded over fieldbus 
        /// </summary>
        [Description("FieldbusReferenceDisplayString")]
        MotionControlOverFieldbus
    }
}
