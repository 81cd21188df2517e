using System.Xml.Serialization;

namespace FenveZa.Virgo.Project.Projects.Preview
{
    /// <summary>
    /// The raw project. Use for reading project xml files which may be different versions to the current one.
    /// </summary>
    [XmlRoot("Virgo.Project")]
    public class RawProject
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>
        /// The notes.
        /// </value>
        [XmlElement("Notes")]
        public string Notes { get; set; }
    }
}
