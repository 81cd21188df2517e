using System;

namespace FenveZa.Devices.Implementation
{
    ///<summary>
    /// Implementation of the <see cref="IVersion"/> interface
    ///</summary>
    public class Version : IVersion
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="Version"/> class
        ///</summary>
        ///<param name="name">The name</param>
        ///<param name="value">The value</param>
        public Version(string name, int value)
        {
            // Name is for display only and plays no part in equality or hashing.
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the enumerated value.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Checks if this object is equal to the given one
        /// </summary>
        /// <param name="other">The object to test</param>
        /// <returns>True, if obj is equal to this object</returns>
        public bool Equals(IVersion other)
        {
            // Versions with the same Value are equal whatever their names. GetHashCode returns
            // Value to match.
            return other != null && other.Value == this.Value;
        }

        /// <summary>
        /// Returns the string representation of the object.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents the current object.
        /// </returns>
        public override string ToString() => this.Name;

        /// <summary>
        /// Gets a hash code for this node.
        /// </summary>
        /// <returns>
        /// An unique number.
        /// </returns>
        public override int GetHashCode() => this.Value;

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(object obj) => this.Equals(obj as IVersion);
    }
}
