using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Models.Io;
using System;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    /// <summary>
    /// The I/O Parameter Model factory interface.
    /// </summary>
    public interface IIoParameterModelFactory
    {
        /// <summary>
        /// Builds a typed I/O Parameter model from defined inputs.
        /// </summary>
        /// <typeparam name="T">An enumerator representing an array of I/O parameters.</typeparam>
        /// <param name="ioParameter">The I/O parameter to build from.</param>
        /// <param name="ioDirection">The I/O direction that the model represents.</param>
        /// <param name="ioType">The type of I/O Parameter (either digital or analog). Defaults to digital.</param>
        /// <returns>I/O Parameter Model.</returns>
        IIoParameterModel Build<T>(T ioParameter, IoDirection ioDirection, IoType ioType = IoType.Digital) where T : Enum;

        /// <summary>
        /// Builds a typed I/O Parameter model from defined inputs.
        /// </summary>
        /// <typeparam name="T">An enumerator representing an array of I/O parameters.</typeparam>
        /// <param name="ioDirection">The I/O direction that the model represents.</param>
        /// <param name="ioType">The type of I/O Parameter (either digital or analog). Defaults to digital.</param>
        /// <returns>I/O Parameter Model.</returns>
        IEnumerable<IIoParameterModel> Build<T>(IoDirection ioDirection, IoType ioType = IoType.Digital)
            where T : Enum;
    }
}
