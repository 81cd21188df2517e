using System.ComponentModel;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// Property changed event arguments that carry a number.
    /// </summary>
    public class NumberedPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Gets the number.
        /// </summary>
        /// <value>
        /// The number.
        /// </value>
        public int Number { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberedPropertyChangedEventArgs" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="number">The number.</param>
        public NumberedPropertyChangedEventArgs(string name, int number)
            : base(name)
        {
            // Set only here; the private setter keeps the number fixed for handlers, alongside the
            // inherited property name.
            Number = number;
        }
    }
}
