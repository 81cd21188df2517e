namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot
{
    /// <summary>
    /// Encapsulates data to display in the items of combo box of the Pot Mode.
    /// </summary>
    public class MotorisedPotModeItem
    {
        #region Fields

        // Fields
        private readonly int _id;
        private readonly string _title;
        private readonly string _description;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorisedPotModeItem"/> class.
        /// </summary>
        /// <param name="id">The id of the mode.</param>
        /// <param name="title">The mode title.</param>
        /// <param name="description">The mode description.</param>
        public MotorisedPotModeItem(int id, string title, string description)
        {
            // The fields are readonly and set only here, so an item never changes after it is
            // built. The setup view's combo box shows Title, selects by Id and uses Description as
            // each item's tooltip.
            _id = id;
            _title = title;
            _description = description;
        }

        #endregion

        #region Properties

        /// <summary>
        ///  Gets the id of the pot mode.
        /// </summary>
        public int Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the title for the mode list item.
        /// </summary>
        public string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Gets the description of the mode.
        /// This description appears in the mode list items tooltip.
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        #endregion
    }
}
