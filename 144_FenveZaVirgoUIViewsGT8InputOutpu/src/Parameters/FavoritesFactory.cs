using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Services.UI.Views;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Parameters
{
    /// <summary>
    ///     Factory class for the favourite terminal parameters.
    /// </summary>
    internal class FavoritesFactory
    {
        #region Fields

        /// <summary>
        ///     The favourite parameters.
        /// </summary>
        private readonly IParameter[] _allFavoriteParameters;

        /// <summary>
        ///     The logger.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Methods

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="FavoritesFactory" /> class.
        /// </summary>
        /// <param name="mainViewModel">
        ///     The main view model.
        /// </param>
        public FavoritesFactory(MainViewModel mainViewModel)
        {
            Requires.NotNull(mainViewModel, "mainViewModel");

            // All terminal favourites are fetched once here. CreateFavorites only filters this
            // array, so later calls never query the device again.
            _allFavoriteParameters = CreateAllFavorites(mainViewModel);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Create favourite parameters using supplied terminal.
        /// </summary>
        /// <param name="terminalGroup">
        ///     The terminal group.
        /// </param>
        /// <returns>
        ///     The favourite parameters.
        /// </returns>
        internal ObservableCollection<IParameter> CreateFavorites(IGroup terminalGroup)
        {
            // For example, a group named "Terminal3" selects parameters in group
            // "FavouriteTerminal3". string.Equals compares ordinally and case-sensitively, and
            // terminalGroup must not be null.
            var favoriteGroupName = string.Format("Favourite{0}", terminalGroup.Name);

            IParameter[] favoriteParameters = _allFavoriteParameters
                .Where(f => f.Groups.Any(g => g.Name.Equals(favoriteGroupName)))
                .ToArray();

            if (favoriteParameters.Any())
            {
                Logger.Trace("Found {0} favourites for '{1}'", favoriteParameters.Length, terminalGroup.Name);
                return
                    new ObservableCollection<IParameter>(favoriteParameters.ToArray());
            }

            Logger.Trace("Omitting favourites for '{0}'", terminalGroup.Name);

            // Callers get null, not an empty collection, when a terminal has no favourites.
            return null;
        }

        /// <summary>
        ///     Creates a list of all favourite parameters.
        /// </summary>
        /// <param name="mainViewModel">
        ///     The main view model.
        /// </param>
        /// <returns>
        ///     A list of <see cref="IParameter" /> items.
        /// </returns>
        private static IParameter[] CreateAllFavorites(MainViewModel mainViewModel)
        {
            // A single search covers the favourite groups of every terminal, and CreateFavorites
            // splits the result per terminal.
            IParameter[] favoriteParameters =
                mainViewModel.ViewDevice.ParameterSearch("Group==FavouriteTerminal*").ToArray();

            // An empty result is only logged. Construction still succeeds, and CreateFavorites
            // then returns null for every terminal.
            if (!favoriteParameters.Any())
            {
                Logger.Warn("Found no favourite parameters relating to terminals");
            }
            else
            {
                Logger.Debug(
                    "Found {0} favourite terminal parameters",
                    favoriteParameters.Count());
            }

            return favoriteParameters;
        }

        #endregion

        #endregion
    }
}
