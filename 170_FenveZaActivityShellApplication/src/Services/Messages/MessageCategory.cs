using System.Xml.Serialization;
using FenveZa.Core.Localisation;
using FenveZa.Core.OEM;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Name is the fixed key and DisplayName is the text shown. Both are set only by a constructor.
    /// </summary>
    public class MessageCategory
    {
        private string _name;
        private LocalizedStringCollection _localizedStrings;

        /// <summary>
        /// Gets name of message category.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets culture-specific name of message category.
        /// </summary>
        public string DisplayName
        {
            get 
            {
                // With no localized strings the raw Name is shown, so a category built with one
                // argument always displays its key.
                if (_localizedStrings == null)
                    return _name;
                else
                    return _localizedStrings.Get();
            }
        }

        /// <summary>
        /// Gets or sets if category has a severity code (parseable by message viewer).
        /// </summary>
        public bool HasSeverity { get; set; }

        /// <summary>
        /// Null after the one-argument constructor, so callers must check it before use.
        /// </summary>
        public LocalizedStringCollection LocalizedStrings
        {
            get { return _localizedStrings; }
        }

        /// <summary>
        /// Initializes a <see cref="MessageCategory"/> instance.
        /// </summary>
        /// <param name="Name">Name of message category.</param>
        public MessageCategory(string Name)
        {
            _name = Name;
            _localizedStrings = null;
        }

        /// <summary>
        /// Initializes a <see cref="MessageCategory"/> instance.
        /// </summary>
        /// <param name="Name">Name of message category.</param>
        /// <param name="LocalisedStrings">Collection of localized message category names.</param>
        public MessageCategory(string Name, LocalizedStringCollection LocalisedStrings)
        {
            _name = Name;
            _localizedStrings = LocalisedStrings;
        }
    }
}
