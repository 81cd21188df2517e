using System.Collections.Generic;
using AutoMapper;
using FenveZa.GuidedSetup.Shared.ViewModels.Content.ParameterInformation;
using FenveZa.Parameters;

namespace FenveZa.GuidedSetup.Shared.Models.Content
{
    /// <summary>
    /// Implementation of the <see cref="IDiagramContentModel"/>
    /// </summary>
    public sealed class DiagramContentModel : IDiagramContentModel
    {
        /// <summary>
        /// Geth or sets the image
        /// </summary>
        public IImageContentModel Image { get; set; }

        /// <summary>
        /// Gets or sets the parameters
        /// </summary>
        public IEnumerable<IPointParameterContentModel> Parameters { get; set; }
    }
}

namespace FenveZa.GuidedSetup.Shared.Mapper.TypeConverters
{
    /// <summary>
    /// Converter from Parameter to list of ParameterInformationViewModel
    /// </summary>
    public class Parameter_ParamInfomationViewModel_TypeConverter : ITypeConverter<IList<IParameter>, IEnumerable<IParameterInformationViewModel>>
    {
        /// <summary>
        /// Converts from Parameter to list of ParameterInformationViewModel
        /// </summary>
        /// <param name="source">Model Ui or Business model object that could be <see cref="IList{IParameter}"></see></param>
        /// <param name="destination">Business or Model Ui that could be <see cref="IEnumerable{IParameterInformationViewModel}"/></param>
        /// <param name="context">Auto mapper resolution context</param>
        /// <returns>Mapped object</returns>
        public IEnumerable<IParameterInformationViewModel> Convert(IList<IParameter> source, IEnumerable<IParameterInformationViewModel> destination, ResolutionContext context)
        {
            // One view model per parameter, in the same order as the source list; an empty list
            // gives an empty result.
            List<IParameterInformationViewModel> result = new List<IParameterInformationViewModel>();
            // A null source list throws here, because the loop enumerates it without a check.
            foreach (IParameter parameter in source)
            {
                // Only name, caption, menu number and parameter number are copied; the value and
                // any other state of the parameter stay behind.
                IParameterInformationViewModel viewModel = new ParameterInformationViewModel.Builder
                {
                    Name = parameter.Name,
                    Caption = parameter.Caption,
                    MenuNumber = parameter.MenuNumber,
                    ParameterNumber = parameter.Number
                }.Build();

                result.Add(viewModel);
            }

            // A new list is returned on every call, so the destination argument from AutoMapper is
            // never reused or filled.
            return result;
        }
    }
}
