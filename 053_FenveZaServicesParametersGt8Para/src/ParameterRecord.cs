using System.IO;
using FenveZa.Parameters.ParameterFile;
using FenveZa.Parameters.Values;
using FenveZa.Parameters;

namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    /// <summary>
    /// Abstract base class for interpreting GT8 parameter data.
    /// </summary>
    abstract class ParameterRecord
    {
        /// <summary>
        /// Gets or sets the menu.
        /// </summary>
        /// <value>The menu.</value>
        public int Menu { get; set; }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>The parameter.</value>
        public int Parameter { get; set; }

        /// <summary>
        /// Gets or sets the value used to update the drive parameter.
        /// </summary>
        public ulong Value { get; set; }
   
        /// <summary>
        /// Serialises this parameter record to my memory stream.
        /// </summary>
        /// <param name="writer">The destination BinaryWriter.</param>
        public abstract void Serialize(BinaryWriter writer, ParameterRecord previousParameter);
    }
}
