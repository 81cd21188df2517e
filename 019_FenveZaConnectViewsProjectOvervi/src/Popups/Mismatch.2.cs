namespace FenveZa.Connect.Views.ProjectOverview.Popups
{
    /// <summary>
    /// a difference between an offline value and a connected value
    /// </summary>
    public class Mismatch
    {
        /// <summary>
        /// Gets or sets the property name 
        /// </summary>
        /// <value>The property name .</value>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets offline value
        /// </summary>
        /// <value>the offline value.</value>
        public string OfflineValue { get; set; }

        /// <summary>
        /// Gets or sets connected value
        /// </summary>
        /// <value>The connected value</value>
        public string ConnectedValue { get; set; }

        /// <summary>
        /// Gets or sets the mismatch order
        /// </summary>
        /// <value>the mismatch order</value>
        internal int MismatchOrder { get; set; }
    }
}
