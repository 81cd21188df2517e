/*
 * Builds one parameter information view model for each IParameter and returns them in source order
 * as a list. Each view model gets the parameter's name, caption, menu number and number, copied
 * through a builder.
 */
using System.Collections.Generic;
using AutoMapper;
using FenveZa.Parameters;
using RENLEZA.Aoi.ViewModels.Content.ParameterInformation;

namespace RENLEZA.Aoi.Mapper.TypeConverters
{
    /// <summary>
    /// Converts an IList<IParameter> to an IEnumerable<IParameterInformationViewModel>
    /// </summary>
    public class Parameter_ParamInfomationViewModel_TypeConverter : ITypeConverter<IList<IParameter>, IEnumerable<IParameterInformationViewModel>>
    {
        /// <summary>
        /// Converts an IList<IParameter> to an IEnumerable<IParameterInformationViewModel>
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public IEnumerable<IParameterInformationViewModel> Convert(IList<IParameter> source, IEnumerable<IParameterInformationViewModel> destination, ResolutionContext context)
        {
            // The list is filled completely before it is returned, so callers get a concrete List
            // and not a lazy sequence.
            var viewModList = new List<IParameterInformationViewModel>();

            // An empty source gives an empty list. A null source makes the foreach throw.
            foreach (var p in source)
            {
                // A new builder is used for each item, so no values carry over from the previous
                // parameter. The parameter's Number becomes ParameterNumber.
                var viewModItem = new ParameterInformationViewModel.Builder()
                {
                    Name = p.Name,
                    Caption = p.Caption,
                    MenuNumber = p.MenuNumber,
                    ParameterNumber = p.Number
                };

                viewModList.Add(viewModItem.Build());
            }

            return viewModList;
        }
    }
}
