using System;
using System.Collections.Generic;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Interface representing a Parameter
    /// </summary>
    /// <remarks>
    /// When ICachedParameter was introduced, the Writeable and ModifiedByLoop concepts were changed somewhat.
    /// The concept of IsParameterWriteable can be implemented in an ICachedParameter2 and should not be in the base IParameter.
    /// Uploading a parameter can be replaced with calls to device like device.Drive.SetValue();
    /// ***THE CONCEPT OF "MODIFIEDBYLOOP" HAS BEEN DIMINSIHED*** This has moved to IParameter3. A more relaxed implementation would be in IParameter2 but it is already overloaded enough.
    /// </remarks>
    public interface IParameter : IPropertyAccessor, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>Brief name of the parameter.</summary>
        /// <example>
        /// Parameter "Motor rated voltage" has a Name of "voltage" in
        /// Menu 21: Motor Control.
        /// </example>
        string Name { get; }


        /// Unique identifier for a parameter.
        int Number { get; }

        /// <summary>Identifier string for this parameter</summary>
        /// <example>
        /// Parameter "Motor rated voltage" has an Identifier of
        /// "Motor rated voltage" in Menu 21: Motor Control.
        /// </example>
        string Identifier { get; }


        /// Menu number containing this parameter.
        int MenuNumber { get; }


        /// <summary>
        /// Unique identity for a parameter.
        /// </summary>
        /// <remarks>This property may no longer be needed</remarks>
        [Obsolete("Use Number property")]
        int ParamNumber { get; }

        /// Returns true if the parameter is a parameter pointer.
        bool IsParameterPointer { get; }

        /// <summary>
        /// Used to specify where there parameter should be displayed in the
        /// keypad, if the keypad supports this feature.
        /// </summary>
        /// <example>
        /// Can either be a list of menu numbers (e.g. 0,30 for root or menu 30)
        /// or a short form where the low nibble of a character is the menu
        /// number of the present menu level.
        /// For example: Need to specify the location option ("30.03:0.2 + 0.4:0.3:0.5")
        /// </example>
        string Keypad { get; set; }

        /// <summary>
        /// Caption text for this parameter. This is typically used
        /// for display purposes.
        /// </summary>
        /// <example>
        /// Parameter 21.39's caption is "Current Gains". A selector module
        /// in a sequence may take its caption value as "Current Gains 1"
        /// </example>
        string Caption { get; set; }

        /// <summary>Tooltip text for this parameter.</summary>
        /// <remarks>
        /// The Tooltip text is defined in the Optimization Definition (.OD) file.
        /// </remarks>
        string ToolTip { get; }

        /// <summary>Help text for this parameter.</summary>
        /// <remarks>
        /// The help text is defined in the Optimization Definition (.OD) file.
        /// </remarks>
        string Help { get; }

        /// <summary>The minimum value that this drive parameter can have.</summary>
        /// <returns>
        /// An object of the parameter value type with value set to the parameter minimum.
        /// </returns>
        /// <remarks>
        /// For interim, if parameter does not have defined minimum value will return zero.
        /// Actual min/max should be requested from the drive and not cached locally in client
        /// </remarks>
        PValue Minimum { get; }

        /// <summary>The maximum value that this drive parameter can have.</summary>
        /// <returns>
        /// An object of the parameter value type with value set to the parameter maximum.
        /// </returns>
        /// <remarks>
        /// For interim, if parameter does not have defined minimum value will return zero.
        /// Actual min/max should be requested from the drive and not cached locally in client
        /// </remarks>
        PValue Maximum { get; }

        /// The default value that this drive parameter can have.
        /// <remarks>
        /// For interim, if parameter does not have defined minimum value will return zero.
        /// Actual min/max should be requested from the drive and not cached locally in client
        /// </remarks>
        PValue Default { get; }

        ///<summary>Returns the value of the drive parameter</summary>
        ///<returns>
        ///An object of the parameter value type with value set to the parameter value.<para/>
        ///For example, for numeric values this function could return an object of type PValue which 
        ///has controller  properties of its .Value as a decimal, .Source as the Parameter and .Status
        ///as ValueStatus.OK
        ///</returns>
        PValue GetValue();

        ///<summary>
        ///Sets the value of the drive parameter
        ///</summary>
        ///<param name="value">A value with an appropriate type for parameter</param>
        ///<returns>The value status of the set operation</returns>
        ValueStatus SetValue(PValue value);

        /// <summary>The drive value for this parameter</summary>
        /// <remarks>
        /// The drive value is checked a parameter is instaniated and this value
        /// will be the current value but will not be updated unless the user uses the
        /// {GetValue()} call and assigns it back to this Value.
        /// For example:
        /// <para>
        /// Parameter p = dev["Speed Reference 1"]
        /// p.Value = pGetValue()
        /// </para></remarks>
        PValue Value { get; set; }

        /// <summary>Gets or Sets a vector of values for this parameter</summary>
        /// <remarks>
        /// Only supported from the classes that implement IValueProvider.
        /// The set of the parameter is not required to support this and will not cause an error
        /// although PValues are returned with <see cref="ValueStatus.NotSupported">ValueStatus == NotSupported</see>
        /// </remarks>
        PValue[] Values { get; set; }

        /// <summary>
        /// If maintained an indication of when this parameter's Value was last
        /// refreshed.
        /// </summary>
        /// <remarks>
        /// This property should probably be removed from the base IParameter when redesign for caching is carried out
        /// </remarks>
        DateTime Time { get; }

        /// <summary>Is this drive parameter writeable?</summary>
        /// <remarks>
        /// Only true for connected to a drive
        /// </remarks>
        bool Writeable { get; }

        /// <summary>Is this a real useful parameter? (not a Global or identity parameter)</summary>
        bool Readable { get; }

        /// <summary>
        /// Is this drive parameter a defined as a protected parameter ?
        /// </summary>
        bool Protected { get; }

        /// <summary>
        /// Indicates whether the parameter is visible to the end user. Hidden parameters are normally related
        /// to the start-up process or diagnostics
        /// </summary>
        /// <remarks>
        /// Only set if connected to a drive,or if the class contains IVisibility i.e. IsVisibilityConnected == true
        /// See also "Residency which Drive or Type Dependency?", which is much moe detailed
        /// </remarks>
        bool Visible { get; }

        ///<summary>Indicates whether the high-order bit of the Name string of the Parameter object correpsonding to this 
        ///drive parameter is set, which is done to indicate the parameter value can be cloned</summary>
        ///<remarks>
        ///Example: Current Loop Kp Gain CL.07
        ///<para>
        ///Bits 0-7 in the low byte of the lower word of a Menu double word are used to indicate the drive parameter number.
        ///<br/>This property is to allow the software to hit bit 7 in the Name of the parameter returned by the Parameter.Name property
        ///when there is one for these bits. Direct screen output of names should not be performed using this method,
        ///to do thi sthe IsCloneable property can be used instead. Bit 7 is a marker.
        ///</para>
        ///</remarks>
        bool Cloneable { get; }

        /// <summary>
        /// whether a parameter is rated size and type dependent
        /// </summary>
        /// <returns>True if the parameter is size dependent</returns>
        bool RatingDepedent { get; }

        /// <summary>Whether a parameter can default</summary>
        /// <returns>
        /// True if the parameter CANNOT default
        /// </returns>
        bool NoDefault { get; }

        /// <summary>With a variable range a change in value of this parameter can change the range limits of another parameter</summary>
        /// <returns>True if this parameter CAN change the range limits of another parameter</returns>
        bool VariableRange { get; }

        /// <summary>Could this parameter take one of a discrete set of values only identified by strings?</summary>
        /// <returns>True if this parameter CAN take one of a discrete set of values </returns>
        bool Mnemonic { get; }

        ///<summary>Is this the destination parameter of a drive input?</summary>
        ///<returns>True if this parameter IS the destination parameter of a drive input</returns>
        bool Destination { get; }

        /// <summary>Would setting this parameter destroy the machine's existing parameter database?</summary>
        bool NoDownload { get; }

        /// <summary>Could it be useful to filter this parameter?</summary>
        bool Filtered { get; }

        /// <summary>Never write to this parameter, point to the connected parameter instead</summary>
        /// <remarks>
        /// Used for only five drive parameters (Sequencer 1 to Sequencer 5, which form an input to a special sequence function block),
        /// although many more exist in terms of their number digits.
        /// </remarks>
        bool PseudoReadOnly { get; }

        ///<summary>Gets the display format of the value of this parameter.</summary>
        ///<remarks>This is the integer value corresponding to {FenveZa.Parameters.Values.FormatType}</remarks>
        int DisplayFormat { get; }

        ///<summary>Gets the precision of the value of this drive parameter to the appropriate number of decimal places.</summary>
        ///<remarks>Number of decimal places to which the value should be rounded by an application</remarks>
        int Precision { get; }

        /// <summary>Gets the number of safervite entries which are present on the drive acssoiated wit hthis drive parameter.</summary>
        int Count { get; }

        ///<summary>
        ///Gets the ValueType of this drive parameter.
        ///</summary>
        ///<value>The value of the ValueType.</value>
        ParameterType Type { get; }

        /// <summary>
        /// Maintain knowledge of the parameter's update rate, placeholder only.
        /// </summary>
        /// <remarks>
        /// This property should probably be removed from the base IParameter when redesign for caching is carried out
        /// </remarks>
        string UpdateRate { get; }

        /// <summary>
        /// This property is used to indicate which parameters need to be cached
        /// for faster performance of values over a wider number of parameters,
        /// but slower performance of individual parameter responsiveness at the
        /// time the property is set.
        /// When the property is initially set this class will re-read the
        /// parameter value and determine whether the new update rate is applicable
        /// to the cache type for the class..
        /// The class will cache the parameters dependant upon the rate and
        /// weighting for the class.
        /// Initial loading time of a class is proportional to the summation of (Rate * Weight)
        /// </summary>
        /// <remarks>
        /// How are different weights, drive interface and drive communications scheduling reconciled?
        /// How would tasks splitting into different schedules for cross-comm be dealt with? [eg task-prop to sm-drives-if]
        /// If different tasks are split into groups, do the different memory maps have different weighting then?
        /// </remarks>
        int RequestedUpdateRate { get; set; }

        /// <summary>
        /// Maintained to determine the Enum or unit type for a class, UnitId is
        /// always returned.
        /// </summary>
        int UnitId { get; }

        /// <summary>
        /// The unit symbol for the parameter (e.g. 'A' for amps). This should be
        /// the same as the symbol from the .od file. Null if the parameter does
        /// not have a symbol boolean or parameter type.
        /// </summary>
        string UnitSymbol { get; }

        /// <summary>
        /// The unit tooltip from the .od file. Null if the parameter does not have a tooltip boolean
        /// or parameter type.
        /// </summary>
        string UnitToolTip { get; }

        /// <summary>
        /// The caption for the currently selected mnemonic from the .od file.
        /// Null if the parameter is not a mnemonic or boolean parameter type.
        /// </summary>
        string MnemonicCaption { get; }

        /// <summary>
        /// The tooltip for the currently selected mnemonic from the .od file.
        /// Null if the parameter is not a mnemonic or boolean parameter type.
        /// </summary>
        string MnemonicToolTip { get; }

        /// <summary>
        /// The help text for the currently selected mnemonic from the .od file.
        /// Null if the parameter is not a mnemonic or boolean parameter type.
        /// </summary>
        string MnemonicHelp { get; }

        /// <summary>
        /// Gets the collection of mnemonic captions for this parameter.
        /// Null if the parameter is  not a mnemonic or boolean parameter type.
        /// </summary>
        /// <remarks>
        /// The client can enumerate over this object to get a list of text and
        /// value pairs which can then be displayed to the user to allow them
        /// to set the parameter value.
        /// </remarks>
        IEnumerable<IEnum> MnemonicCaptionList { get; }

        /// <summary>
        /// A collection of the tooltip mnemonics for a mnemonic or boolean parameter type.
        /// Return will be null if not.
        /// </summary>
        /// <remarks>
        /// Enumerating over the object returns an IEnum value for each
        /// <example>
        /// tooltip.
        /// </example>
        /// </remarks>
        IEnumerable<IEnum> MnemonicToolTipList { get; }

        /// <summary>
        /// A collection of the help mnemonics for a mnemonic or boolean parameter type.
        /// Return will be null if not.
        /// </summary>
        /// <remarks>
        /// Enumerating over the object returns an IEnum value for each
        /// <example>
        /// help text.
        /// </example>
        /// </remarks>
        IEnumerable<IEnum> MnemonicHelpList { get; }

        /// <summary>
        /// Turns live monitoring on or off for one caller. Because the user object is passed in,
        /// each caller's monitoring is identified separately.
        /// </summary>
        void SetMonitoring(object user, bool monitoringOn);

        /// <summary>
        /// Gets the set of groups that contains this parameter.
        /// </summary>
        IEnumerable<IGroup> Groups { get; }

        /// <summary>
        /// Get the list of parameter references for association <br/>
        /// <example>"Current limit scaling" is associated with "Derived current limit" </example>
        /// </summary>
        [Obsolete]
        IEnumerable<IParameterReference> Relationships { get; }

        /// <summary>
        /// A string containing the filename of an image used to represent
        /// the parameter.
        /// Filename only, not a path. Normally it is sufficient by conventions to know the path.
        /// The client cannot access the .par file to read this property directly, it
        /// must probe the IParameter interface.
        /// For display and for exception data export.
        /// </summary>
        string Image { get; }

        /// <summary>
        /// A string containing structured XML-style meta-data. This is not in
        /// any way norammalised, it is just extra information which can be used
        /// by the client.
        /// </summary>
        string MetaData { get; }

        /// <summary>
        /// This property is set if the value loaded into the parameter is
        /// different from the default value in the drive. This may be because
        /// the value in the drive has been changed, or because a parameter
        /// file from a different drive has been loaded in.
        /// This may be useful if trying to filter only the custom modifications
        /// in an application. Note that this
        /// value does not get persisted into a Parameter File.
        /// </summary>
        bool ModifiedByUser { get; set; }

        /// <summary>
        /// Gets a reference to the menu on a device that contains this parameter
        /// </summary>
        IMenu ParentMenu { get; }

        /// <summary>
        /// Gets a reference to the object that owns the parameter
        /// </summary>
        object Owner { get; }

        /// <summary>
        /// Gets the size of the parameter value type
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Indicates whether the drive parameter is a signed, value
        /// </summary>
        bool Signed { get; }

        /// <summary>
        /// Indicates the mask value
        /// </summary>
        int Mask { get; }

    }
}
