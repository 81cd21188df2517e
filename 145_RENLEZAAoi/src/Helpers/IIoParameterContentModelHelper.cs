using System.Collections.Generic;
using RENLEZA.Aoi.Models.Io;

namespace RENLEZA.Aoi.Helpers
{
    /// <summary>
    /// Resets I/O found in the old models but absent from the new ones; newModels may be omitted.
    /// </summary>
    public interface IIoParameterContentModelHelper
    {
        void ResetAbsentIo(IEnumerable<IIoParameterModel> oldModels, IEnumerable<IIoParameterModel> newModels = null);
    }
}
