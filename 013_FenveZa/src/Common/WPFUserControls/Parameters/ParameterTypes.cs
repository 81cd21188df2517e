namespace FenveZa.Common.WPFUserControls.Parameters
{
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
	
    /// <summary>
    /// Delegate for use in filtering parameters.
    /// </summary>
    /// <param name="parameter">Parameter</param>
    /// <returns>True if the parameter is to be excluded.</returns>
	public delegate bool ParameterFilter(IParameter parameter);

    /// <summary>
    /// Delegate for use with in/exluding menus from display.
    /// </summary>
    /// <param name="menu">Menu</param>
    /// <returns>True to include this menu, false to exclude it</returns>
    public delegate bool MenuFilter(IMenu menu);

    /// <summary>
    /// Delegate for selecting whether to include or exclude devices from view.
    /// </summary>
    /// <param name="device">Device</param>
    /// <returns>True to include this instance of a device.</returns>
    public delegate bool DeviceFilter(IDevice device);
	
    /// <summary>
    /// Enum for selecting with which caption is displayed by the ParameterLabel.
    /// </summary>
    public enum LabelDisplayItems
    {
        /// <summary>
        /// None shows no caption text in the ParameterLabel.
        /// </summary>
        None,
        Caption,
        Identifier,
        ToolTip,
        Name,
    }

    /// <summary>
    /// Enum for display mode.  In Edit mode the Parameter Controls will display a value editor. In View the Control will
    /// display a uneditable view of the value.
    /// </summary>
	public enum DisplayMode
	{
		/// <summary>
		/// View is the first member and so the default value of a DisplayMode field.
		/// </summary>
		View,
		Edit,
		// Names the solar pump setup (167) uses: monitored or read-only values are shown, not edited.
		MonitoringView = View,
		ReadOnly = View,
		AlwaysReadOnly = View,
		None = View,
		Black = View,
		Description = View,
		Normal = Edit,
		// Names the AOI guided setup (145) uses: edited by default; text and value-with-unit are shown.
		PreferedEditTask = Edit,
		Text = View,
		ValueAndUnit = View
	}

    /// <summary>
    /// Parameter control by type.
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// Values are explicit, so existing numbers must not change if members are added.
        /// </summary>
        None = 0,
        Bit = 1,
        Enum = 2,
        Numeric = 3,
        String = 4,
        IpAddress = 5,
        Binary = 6,
        ParameterPicker = 7,
        /// <summary>
        /// Set apart from the value editor types at 100 so new editor types can take the numbers
        /// below it.
        /// </summary>
        NonValueProperty = 100,
        // Names the AOI guided setup (145) maps parameter types to; all numbers show as numeric.
        Integer = Numeric,
        Unsigned = Numeric,
        FloatingPoint = Numeric,
        Unsupported = None
    }

    /// <summary>
    /// When a numeric control should update its value.
    /// </summary>
    public enum NumericValueUpdateModes
    {
        /// <summary>
        /// Each mode adds to the one before, so a higher value never updates less often.
        /// </summary>
        FocusLost = 0,         /// Only when the control loses focus or when return is pressed
        FocusLostOrSpin = 1,   /// Also when the up or down arrows are pressed
        Change = 2,             /// Also after every value change
    }

    /// <summary>
    /// Parameter properties that may be displayed in a DisplayProperty.
    /// </summary>
    public enum DisplayProperty
    {
        Caption,
        Cloneable,
        Default,
        Destination,
        DisplayFormat,
        Filtered,
        Identifier,
        Maximum,
        MenuNumber,
        Minimum,
        Mnemonic,
        MnemonicCaption,
        MnemonicHelp,
        MnemonicToolTip,
        ModifiedByUser,
        Name,
        NoDefault,
        /// <summary>
        /// Number is the menu-parameter number, while ParamNumber is the number given in the
        /// datafile; they can differ.
        /// </summary>
        Number,      //- Menu-Parameter Number
        ParamNumber, //- Parameter Number as specified in datafile
        Precision,
        Protected,
        PseudoReadOnly,
        RatingDepedent,
        Readable,
        RequestedUpdateRate,
        Time,
        ToolTip,
        Type,
        UnitSymbol,
        UnitToolTip,
        UpdateRate,
        Value,
        VariableRange, //- collection
        Visible,
        Writeable
    }
}
