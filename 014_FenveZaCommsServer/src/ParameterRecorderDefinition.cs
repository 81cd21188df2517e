namespace FenveZa.CommsServer
{
    using System;

    /// <summary>
    /// This class contains a definition of the parameter for the recorder to record.
    /// </summary>
    public class ParameterRecorderDefinition
    {
        #region Constants

        #endregion

        #region Enumerations

        /// <summary>
        /// The DataSize option specifies the number of bits of data to use to store the parameter in the parameter recorder channel.
        /// Setting the data size below the size of the parameter to be recorded will result in losing the most significant bits
        /// of the recorded parameter.
        /// </summary>
        public enum T_DATA_SIZE { SIZE1, SIZE8, SIZE16, SIZE32, ONE_BYTE = SIZE8 /* name the scope (039) uses */ }

        /// <summary>
        /// The rate to record
        /// </summary>
        public enum T_RATE { EVERY_250US, EVERY_1MS, EVERY_4MS, BACKGROUND, RATE_250US = EVERY_250US, RATE_1MS = EVERY_1MS, RATE_4MS = EVERY_4MS /* names the scope (039) uses */ }

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the slot number.
        /// </summary>
        public int Slot { get; set; }

        /// <summary>
        /// Get or set the menu number.
        /// </summary>
        public int Menu { get; set; }

        /// <summary>
        /// Get or set the parameter number.
        /// </summary>
        public int Parameter { get; set; }

        /// <summary>
        /// Get or set the DataSize option specifies the number of bits of data to use to store the parameter in the parameter recorder channel.
        /// Setting the data size below the size of the parameter to be recorded will result in losing the most significant bits
        /// of the recorded parameter.
        /// </summary>
        public T_DATA_SIZE DataSize { get; set; }

        /// <summary>
        /// How often the recorder samples the parameter.
        /// </summary>
        public T_RATE Rate { get; set; }

        #endregion

        #region Public Functions
        /// <summary>
        /// Determine if the menu, parameter combination matches this one.
        /// </summary>
        /// <param name="TheMenu">Menu number to match.</param>
        /// <param name="TheParameter">NParameter number to match.</param>
        /// <returns>True if the menu and parameter numbers match.</returns>
        public bool ParameterIDMatches(int TheSlot, int TheMenu, int TheParameter)
        {
            return (this.Slot == TheSlot && this.Menu == TheMenu && this.Parameter == TheParameter);
        }

        /// <summary>
        /// Gets a hash code for this object from the slot, menu and parameter numbers.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Packs slot into bits 24 and up and menu into bits 16 to 23. For example, slot 1,
            // menu 5, parameter 10 gives 0x0105000A. Values of menu or parameter outside their
            // byte ranges can overlap and collide, which only weakens the hashing. This is
            // consistent with Equals, which also compares only these three fields.
            return (this.Slot << 24) + (this.Menu << 16) + this.Parameter;
        }
#endregion

        #region Constructors

        /// <summary>
        /// Create a new instance of the ParameterRecorderDefinition class.
        /// </summary>
        public ParameterRecorderDefinition()
        {
            this.Slot = 0;
            this.Menu = 0;
            this.Parameter = 0;
            this.DataSize = T_DATA_SIZE.SIZE32;
            this.Rate = T_RATE.BACKGROUND;
        }

        /// <summary>
        /// Create a new instance of the ParameterRecorderDefinition class.
        /// </summary>
        /// <param name="menu">The menu containing the parameter to record.</param>
        /// <param name="parameter">The number within the menu of the parameter to record.</param>
        /// <param name="dataSize">The data size to use to record the parameter.</param>
        /// <param name="rate">The rate to record the parameter.</param>
        public ParameterRecorderDefinition(int slot, int menu, int parameter, T_DATA_SIZE dataSize, T_RATE rate)
        {
            this.Slot = slot;
            this.Menu = menu;
            this.Parameter = parameter;
            this.DataSize = dataSize;
            this.Rate = rate;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Compare one instance with another.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>True if they are the same, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Equality uses slot, menu and parameter only, so two definitions that differ only in
            // size or rate count as equal.
            if (obj == null || !(obj is ParameterRecorderDefinition))
            {
                return false;
            }

            ParameterRecorderDefinition other = obj as ParameterRecorderDefinition;

            return this.Slot == other.Slot && this.Menu == other.Menu && this.Parameter == other.Parameter;
        }

        #endregion
    }
}
