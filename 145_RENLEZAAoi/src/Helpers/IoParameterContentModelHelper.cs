/*
 * Clears the selection of I/O parameter models that are no longer present in a newer set.
 */
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.Models.Io;

namespace RENLEZA.Aoi.Helpers
{
    public sealed class IoParameterContentModelHelper : IIoParameterContentModelHelper
    {
        /// <summary>
        /// A null old set does nothing, and a null new set resets every old model. Otherwise only
        /// old models with no match under TargetParameterComparer are reset; Except also visits
        /// duplicates once.
        /// </summary>
        public void ResetAbsentIo(IEnumerable<IIoParameterModel> oldModels, IEnumerable<IIoParameterModel> newModels = null)
        {
            if (oldModels == null)
            {
                return;
            }

            if (newModels == null)
            {
                foreach (var model in oldModels)
                {
                    model.ResetSelectedItem();
                }

                return;
            }

            foreach (var model in oldModels.Except(newModels, IoParameterModel.TargetParameterComparer))
            {
                model.ResetSelectedItem();
            }
        }
    }
}
