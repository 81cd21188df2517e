namespace FenveZa.CommsServer
{
    using System.Collections.Generic;
    
    /// <summary>
    /// This class contains the recorded (uploaded) values from a parameter recorder upload.
    /// </summary>
    public class ParameterRecordedValues
    {

        #region Properties

        /// <summary>
        /// Get the slot number containing the module with the recorded parameter
        /// </summary>
        public int Slot { get; set; }

        /// <summary>
        /// Get the menu number containing the parameter.
        /// </summary>
        public int Menu { get; set; }

        /// <summary>
        /// Get the parameter number.
        /// </summary>
        public int Parameter { get; set; }

        /// <summary>
        /// Get the data size.
        /// </summary>
        public ParameterRecorderDefinition.T_DATA_SIZE DataSize { get; set; }

        /// <summary>
        /// Get the recorded data values.
        /// </summary>
        public List<double> Values { get; set; }

        /// <summary>
        /// get the start time in milliseconds
        /// </summary>
        public double StartTime { get; set; }

        /// <summary>
        /// Get the rate of recording.
        /// </summary>
        public ParameterRecorderDefinition.T_RATE Rate { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of the ParameterRecordedValues class.
        /// </summary>
        public ParameterRecordedValues()
        {
            // Defaults match the ParameterRecorderDefinition defaults: 32-bit size and background
            // rate.
            this.Slot = 0;
            this.Menu = 0;
            this.Parameter = 0;
            this.DataSize = ParameterRecorderDefinition.T_DATA_SIZE.SIZE32;
            this.Rate = ParameterRecorderDefinition.T_RATE.BACKGROUND;
            this.StartTime = 0.0;
            this.Values = new List<double>();
        }

        #endregion
    }
}
