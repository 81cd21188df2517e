using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.Parameters;

using System;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    /// <summary>
    /// I/O parameters compare equal and sort by this interface, so implementations must keep
    /// equality and ordering consistent.
    /// </summary>
    public interface IIoParameter : IEquatable<IIoParameter>, IComparable<IIoParameter>
    {
        /// <summary>
        /// A function to retrieve a parameter from the configured drive by its parameter name.
        /// </summary>
        Func<string, IParameter> FindParameterByNameFunc { get; }

        /// <summary>
        /// A function to retrieve a parameter from the configured drive by its identifier.
        /// </summary>
        Func<int, int, IParameter> FindParameterByIdentifierFunc { get; }

        /// <summary>
        /// Gets the data relating to the input parameter.
        /// </summary>
        IIoParameterData InputParameterData { get; }

        /// <summary>
        /// Gets the full name of the parameter.
        /// If the Parameter is a Drive parameter this will return the CommonName.
        /// If the Parameter is a Drive Option Module parameter, this will return the CommonName with the Model and Slot the Option Module is fitted in
        /// </summary>
        /// <returns>The full name for the parameter.</returns>
        string NameFull { get; }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        IParameter Parameter { get; }

        /// <summary>
        /// Gets the I/O Direction.
        /// This will be either an Input or Output.
        /// </summary>
        IoDirection IoDirection { get; }

        /// <summary>
        /// Gets the Slot the parameter is located.
        /// This can be Drive or Slots 1-3.
        /// </summary>
        Slot Location { get; }

        /// <summary>
        /// This is the only settable member, so it can be changed after the parameter is built.
        /// </summary>
        string NamePointedAtParameterCaption { get; set; }
    }
}
