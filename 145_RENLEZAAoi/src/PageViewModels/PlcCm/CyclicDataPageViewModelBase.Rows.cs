namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using System.Linq;
    using FenveZa.Parameters;
    using RENLEZA.Aoi.ContextHelp;
    using RENLEZA.Aoi.DataModel;
    using RENLEZA.Aoi.ViewModels.Content;

    public abstract partial class CyclicDataPageViewModelBase
    {
        /// <summary>
        /// Rebuilds the rows for the selected Ethernet device: the cyclic mappings of the current
        /// control type in map order; writable mapping parameters are offered for editing, the others
        /// are listed read-only. With no device both lists are empty.
        /// </summary>
        private void Initialize()
        {
            this.NonEditingParametersModel.Clear();
            this.EditingParametersModel = null;
            if (this._selectedEthernetDevice == null)
            {
                return;
            }

            var maps = this._dataRepository.GetCyclicParameterMap().Where(this.CheckMap).OrderBy(x => x.MapNumber).ToList();
            var editable = maps.Where(x => this._selectedEthernetDevice.Parameter(x.ParameterName)?.Writeable == true).ToList();

            foreach (var row in maps.Except(editable).Select(this.CreateModel).Where(x => x != null))
            {
                this.NonEditingParametersModel.Add(row);
            }

            var parameterModels = this._parameterModelFactory.Build(editable.Select(x => x.ParameterName), this._selectedEthernetDevice.Parameter);
            var contentModel = this._parameterContentModelFactory.Build(parameterModels, this.TextConfigurableTitle, string.Empty,
                new ContextHelpModel { ContextHelpId = this.HelpId });
            this.SetupUpdatingPointedParametersCaption(contentModel);
            this.EditingParametersModel = this._mapper.Map<IParameterContentViewModel>(contentModel);
        }

        /// <summary>
        /// The drive parameter a cyclic mapping value points at, given as menu * 1000 + parameter.
        /// </summary>
        private IParameter FindParameter(int parameterNumber)
        {
            return this._connectDevice.Parameter(parameterNumber / 1000, parameterNumber % 1000);
        }
    }
}
