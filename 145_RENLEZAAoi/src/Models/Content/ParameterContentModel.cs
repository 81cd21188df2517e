/*
 * Holds a parameter content item made of a title, description, parameter models and context help.
 * All properties are settable and raise no change notification.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.ContextHelp;

namespace RENLEZA.Aoi.Models.Content
{
    public sealed class ParameterContentModel : IParameterContentModel
    {
        public ParameterContentModel()
        {
            // Starting with an empty list means Parameters is not null by default, but the setter
            // can still assign null.
            Parameters = new List<IParameterModel>();
        }

        #region Implementation of IParameterContentModel
        public string Title { get; set; }
        public string Description { get; set; }
        public IEnumerable<IParameterModel> Parameters { get; set; }
        #endregion

        public IContextHelpModel ContextHelp { get; set; }
    }
}
