namespace FenveZa.Common.WPFUserControls.Parameters
{
    using FenveZa.Parameters;

    /// <summary>
    /// Interface implemented by the view model for the PickerParameter view.
    /// </summary>
    public interface IPickerParameter
    {
        /// <summary>
        /// Gets the parameter.
        /// </summary>
        IParameter Parameter { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the control is enabled.  The picker will be disabled if there 
        /// are no devices or parameters for the user to select.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user is allowed to delete the selected parameter.  Set to false to disable 
        /// the delete button.  Value will be true by default.
        /// </summary>
        bool CanDelete { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user is allowed to change the selected parameter.
        /// Value will be true by default.
        /// </summary>
        bool CanChange { get; set; }

        /// <summary>
        /// Gets or sets the selected instance of a ParameterPickerData being the device and parameter to be displayed.  The view 
        /// will determine if the ValueSource property of the data is "Device" or "Drive" and set seleced index accordingly.
        /// Setting this property to a value of null will clear the parameter.  Setting this to a value where the device and or 
        /// parameter are not within the lists of available devices and/or parameters will disable the control.
        /// </summary>
        object SelectedDataObject { get; set; } 
    }
}
