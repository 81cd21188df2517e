using FenveZa.Parameters;
using FenveZa.Properties;
using System;
using System.ComponentModel;

namespace FenveZa.Devices.Implementation
{
    ///<summary>
    /// Implementation of the <see cref="IRegion"/> interface
    ///</summary>
    public class Region : IRegion
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="Region"/> class
        ///</summary>
        public Region(string name, long value)
        {
            // The IEnum constructor also comes through here. Caption, ToolTip and Help therefore
            // stay null until they are assigned.
            this.Name = name;
            this.Value = value;
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="Region"/> class from an enum
        ///</summary>
        public Region(IEnum enm) : this(enm.Name, enm.Value)
        {
        }

        /// <summary>
        ///  Gets or sets the regions caption.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        ///  Gets or sets the regions tool tip.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        ///  Gets or sets the regions help.
        /// </summary>
        public string Help { get; set; }

        /// <summary>
        ///  Gets or sets the regions name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///  Gets or sets the regions value.
        /// </summary>
        public long Value { get; set; }

        /// <summary>
        /// Occurs when a properties value has updated.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

        /// <summary>
        /// Checks if this object is equal to the given one
        /// </summary>
        /// <param name="other">The object to test</param>
        /// <returns>True, if obj is equal to this object</returns>
        public bool Equals(IEnum other)
        {
            // Any IEnum with the same Value counts as equal; Name and Caption are ignored. The
            // hash code uses the low 32 bits of Value, so equal regions hash alike.
            return other != null && other.Value == this.Value;
        }

        /// <summary>
        /// Returns the string representation of the object.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents the current object.</returns>
        public override string ToString()
        {
            // The Caption is shown when it is set. A null or empty Caption falls back to Name.
            return string.IsNullOrEmpty(this.Caption) ? this.Name : this.Caption;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(object obj) => this.Equals(obj as IRegion);

        /// <summary>
        /// Gets a hash code for this node.
        /// </summary>
        /// <returns>
        /// An unique number.
        /// </returns>
        public override int GetHashCode() => (int)this.Value;
    }
}
