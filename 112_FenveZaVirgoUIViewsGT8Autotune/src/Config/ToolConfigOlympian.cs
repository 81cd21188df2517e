using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    /// <summary>
    /// The devices specific configuration for the Autotune tool
    /// </summary>
    internal class ToolConfigOlympian : ToolConfig
    {
        #region +++ Internal methods / interfaces ++++++++++++++++++++++++++++

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolConfigOlympian"/>
        /// configuration class.
        /// </summary>
        /// <param name="device">
        /// The device that the configuration is for.
        /// </param>
        internal ToolConfigOlympian( IDevice device )
            : base( device )
        {
        }

        #endregion

        #region +++ ToolConfig ++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// Gets the AutotuneTestTypes options relevant to the currently
        /// selected device.
        /// </summary>
        /// <remarks>
        /// The AutotuneTestTypes is taken from the currently selected devices
        /// driveinformation. Only Autotune tests which are supported by the
        /// selected device will be returned.
        /// </remarks>
        public override IEnumerable<AutotuneTestType> AutotuneTests
        {
            // Unlike the GT8 set, only the OL and CLV modes are handled here. Any other mode
            // returns an empty list, because no tests are added and the filter has nothing to
            // keep.
            get
            {
                List<AutotuneTestType> options = new List<AutotuneTestType>();

                switch ( GetDriveModeType( Device.Mode ) )
                {
                    case DriveModeType.OL:
                    {
                        options.Add( AutotuneTestType.Stationary );
                        options.Add( AutotuneTestType.Rotating );
                        break;
                    }
                    case DriveModeType.CLV:
                    {
                        options.Add( AutotuneTestType.Stationary );
                        options.Add( AutotuneTestType.Rotating );
                        options.Add( AutotuneTestType.Inertia_1 );
                        // CLV offers only the first inertia test on this drive, with no Inertia_2.
                        break;
                    }
                }

                // Use the AutoTune parameter's limits and mask to remove the
                // tests that the drive does not allow to be selected.
                IParameter autotuneParam = Device.Parameter( @"AutoTune" );
                if ( autotuneParam != null )
                {
                    // Iterates from the end so that removing an item leaves the indexes still to
                    // be visited unchanged.
                    for ( int i = ( options.Count - 1 ); i >= 0; i-- )
                    {
                        AutotuneTestType option = options[i];
                        // A test is kept only when its enum value lies within the AutoTune
                        // parameter's Minimum and Maximum and is not masked. Reordering or
                        // renumbering AutotuneTestType changes which tests survive.
                        if ( ((int)option > autotuneParam.Maximum)
                            || ((int)option < autotuneParam.Minimum)
                            || IsMasked( (int)option, autotuneParam.Mask ) )
                        {
                            options.Remove( option );
                        }
                    }
                }
                else
                {
                    // If the drive does not have AutoTune it cannot use any of the tests !!!
                    options.Clear();
                }

                // Returns an empty list if the drive lacks the AutoTune parameter or nothing
                // passes the limits and mask.
                return options;
            }
        }
        #endregion
    }
}
