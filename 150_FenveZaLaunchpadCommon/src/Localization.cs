using System;
using System.Windows.Forms;

namespace FenveZa.Launchpad.Common
{
    /// <summary>
    /// Represents the localized representation of an application.
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Localization"/> class.
        /// </summary>
        public Localization()
        {
            // Empty strings rather than null mean IsEmpty is true for a new instance, and the
            // getters return "" until they are set.
            _culture = String.Empty;
            _name = String.Empty;
            _description = String.Empty;
            _category = String.Empty;
        }

        /// <summary>
        /// Initial value for the category.
        /// </summary>
        private string _category;

        /// <summary>
        /// Initial value for the culture.
        /// </summary>
        private string _culture;

        /// <summary>
        /// Initial value for the description.
        /// </summary>
        private string _description;

        /// <summary>
        /// Initial value for the name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Gets or sets the localized name for the category of this application.
        /// </summary>
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
            }
        }

        /// <summary>
        /// Gets or sets the culture that this localization should be used in.
        /// </summary>
        public string Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        /// <summary>
        /// Gets or sets the localized description for this application.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this localization item has no values.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Uses reference equality to String.Empty, so a null field, for example one set to
                // null through a setter, makes this false.
                return
                    (_culture == String.Empty) &&
                    (_name == String.Empty) &&
                    (_description == String.Empty) &&
                    (_category == String.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the localized name for this application.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Returns a model object row based on this localization item.
        /// </summary>
        /// <returns>A string array instance with the elements set in the order of culture, name, description, category.</returns>
        public string[] ToArray()
        {
            // The order of the array matches the column order that FromDataGridViewRow reads back.
            return new[] { _culture, _name, _description, _category };
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents this localization item.</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Converts a data grid view row object to an in-memory instance of a Localization item.
        /// </summary>
        /// <param name="row">The data grid view row containing a localization item.</param>
        /// <returns>An instance of the Localization object.</returns>
        public static Localization FromDataGridViewRow(DataGridViewRow row)
        {
            Localization result = new Localization();
            // The row must have at least four cells, or indexing throws. Null cells keep the ""
            // default, so a blank row gives an IsEmpty localization.
            if (row.Cells[0].Value != null)
            {
                result._culture = row.Cells[0].Value.ToString();
            }
            if (row.Cells[1].Value != null)
            {
                result._name = row.Cells[1].Value.ToString();
            }
            if (row.Cells[2].Value != null)
            {
                result._description = row.Cells[2].Value.ToString();
            }
            if (row.Cells[3].Value != null)
            {
                result._category = row.Cells[3].Value.ToString();
            }
            return result;
        }
    }
}
