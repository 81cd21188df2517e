/*
 * Declares a factory that builds I/O parameter models from enum members: one model for a single
 * given member, or a set of models for an enum type.
 */
using System;
using System.Collections.Generic;

using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Models.Io;

namespace RENLEZA.Aoi.Factories
{
    public interface IIoParameterModelFactory
    {
        /// <summary>
        /// Direction must be given; the I/O type defaults to Digital and the label to an empty
        /// string.
        /// </summary>
        IIoParameterModel Build<T>(T ioParameter, IoDirection ioDirection, IoType ioType = IoType.Digital, string label = "") where T : Enum;

        IEnumerable<IIoParameterModel> Build<T>(IoDirection ioDirection, IoType ioType = IoType.Digital, string label = "") where T : Enum;
    }
}
