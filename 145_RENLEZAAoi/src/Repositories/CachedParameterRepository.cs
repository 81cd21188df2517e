/*
 * Looks up parameters in the connected view's parameter list and commits every cached edit in one
 * pass. A parameter can be found by menu and number, by a combined number, by name, or by enum
 * member. Every lookup ends in the view's ParameterList.
 */
namespace RENLEZA.Aoi.Repositories
{
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Views;
    using Enum = System.Enum;

    /// <summary>
    /// The view's cached parameters: edits stay in the cache until they are committed to the device.
    /// A field enum member names its parameter.
    /// </summary>
    public class CachedParameterRepository : ICachedParameterRepository
    {
        private readonly IConnectViewParameters _connectViewParameters;

        public CachedParameterRepository(IConnectViewParameters connectViewParameters)
        {
            _connectViewParameters = connectViewParameters;
        }

        public ParameterList ViewParameters => _connectViewParameters.Parameters;

        public IParameter Parameter(int menuNumber, int parameterNumber) => ViewParameters.Parameter(menuNumber, parameterNumber);

        /// <summary>
        /// The combined number holds the menu above the thousands. For example, 12345 splits into
        /// menu 12 and parameter 345.
        /// </summary>
        public IParameter Parameter(int mmppp) => Parameter(mmppp / 1000, mmppp % 1000);

        public IParameter Parameter(string parameterName) => ViewParameters.Parameter(parameterName);

        public IParameter Parameter(Enum parameterEnum) => Parameter(parameterEnum.ToString());

        public IEnumerable<IParameter> Parameters<T>() where T : Enum => EnumHelper.GetEnumReferences<T>().Select(x => Parameter(x));

        /// <summary>
        /// ToList makes every Commit run now rather than when the result is enumerated. Parameters
        /// that are not ICachedParameter are skipped.
        /// </summary>
        public IEnumerable<ValueStatus> CommitAllParameters() => ViewParameters.OfType<ICachedParameter>().Select(p => p.Commit()).ToList();
    }
}
