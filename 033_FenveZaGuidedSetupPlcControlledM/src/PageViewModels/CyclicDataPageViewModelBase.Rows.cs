using System.Linq;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;

public abstract partial class CyclicDataPageViewModelBase
{
    /// <summary>
    /// Reports a missing primary Ethernet module on the page, or clears that report.
    /// </summary>
    public void Validate()
    {
        if (_selectedEthernetDevice == null)
        {
            _errorService.Add(_errorServiceKey, new[] { new ErrorMessageModel(Resources.ErrorCyclicData, string.Empty, ErrorLevel.Error) });
        }
        else
        {
            _errorService.Remove(_errorServiceKey);
        }
    }

    /// <summary>
    /// Rebuilds the rows for the selected Ethernet device: the cyclic mappings of the current
    /// control type and direction in map order; writable mapping parameters are offered for
    /// editing, the others are listed read-only. With no device both lists are empty.
    /// </summary>
    private void Initialize()
    {
        NonEditingParametersModel.Clear();
        EditingParametersModel = null;
        if (_selectedEthernetDevice == null)
        {
            return;
        }

        // Sets the configurable title (and the Obsalia references) before the content is built.
        Obsalia();

        var maps = _dataRepository.GetCyclicParameterMap().Where(CheckMap).OrderBy(x => x.MapNumber).ToList();
        var editable = maps.Where(x => _selectedEthernetDevice.Parameter(x.ParameterName)?.Writeable == true).ToList();

        foreach (var row in maps.Except(editable).Select(CreateModel).Where(x => x != null))
        {
            NonEditingParametersModel.Add(row);
        }

        var parameterModels = _parameterModelFactory.Build(editable.Select(x => x.ParameterName), _selectedEthernetDevice.Parameter);
        var contentModel = _parameterContentModelFactory.Build(parameterModels, TextConfigurableTitle, string.Empty,
            new ContextHelpModel { ContextHelpId = HelpId });
        SetupUpdatingPointedParametersCaption(contentModel);
        EditingParametersModel = _mapper.Map<IParameterContentViewModel>(contentModel);
    }

    /// <summary>
    /// The drive parameter a cyclic mapping value points at, given as menu * 1000 + parameter.
    /// </summary>
    private IParameter FindParameter(int parameterNumber)
    {
        return _connectDevice.Parameter(parameterNumber / 1000, parameterNumber % 1000);
    }

    private bool CheckMap(ControlTypeCyclicParameterMap x) => x.ControlType == _axisConfiguration.CurrentControlType && x.IsInput == IsInput;

    /// <summary>
    /// A read-only row; a map entry whose parameter the device does not have gives none.
    /// </summary>
    private CyclicDataModel CreateModel(ControlTypeCyclicParameterMap x)
    {
        var parameter = _selectedEthernetDevice.Parameter(x.ParameterName);
        if (parameter == null)
        {
            return null;
        }

        return new CyclicDataModel
        {
            Name = parameter.Caption,
            Value = parameter.Value.ToString(parameter),
            MappingNumber = x.MapNumber,
            PointedParameterCaption = GetParameterCaption(parameter.Value.AsInt)
        };
    }
}
