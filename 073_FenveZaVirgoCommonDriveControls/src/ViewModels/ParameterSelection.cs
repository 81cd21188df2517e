namespace FenveZa.Virgo.Common.DriveControls.ViewModels
{
    using FenveZa.Parameters;

    /// <summary>
    /// Selection of a parameter to be used on a drive.
    /// </summary>
    public class ParameterSelection
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="ParameterSelection" /> class.
        /// </summary>
        /// <param name="parameterNumber">The parameter number.</param>
        /// <param name="viewData">The view data containing the device.</param>
        public ParameterSelection(ParameterNumber parameterNumber, FenveZa.Devices.IDevice viewData)
        {
            // Neither argument is checked here, so a null device is only caught later, when
            // ToString reads its display name.
            this.ParameterNumber = parameterNumber;
            this.ViewData = viewData;
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the parameter number.
        /// </summary>
        /// <value>The parameter number.</value>
        public ParameterNumber ParameterNumber { get; set; }

        /// <summary>
        /// Gets or sets the view data containing the device.
        /// </summary>
        /// <value>The view data containing the device.</value>
        public FenveZa.Devices.IDevice ViewData { get; set; }
        
        #endregion        
        
        #region Methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // The result looks like "Drive 'X': Pr N", where X is the device's display name and N
            // is the parameter number as the ParameterNumber type formats it. A null ViewData
            // throws here.
            return string.Format("Drive '{0}': Pr {1}", this.ViewData.DisplayName, this.ParameterNumber);
        }
        
        #endregion
    }
}
