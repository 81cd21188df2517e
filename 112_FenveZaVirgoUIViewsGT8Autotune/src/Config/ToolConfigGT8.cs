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
	internal class ToolConfigGT8 : ToolConfig
	{
		#region +++ Internal methods / interfaces ++++++++++++++++++++++++++++

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolConfigGT8"/>
		/// configuration class.
		/// </summary>
		/// <param name="device">
		/// The device that the configuration is for.
		/// </param>
		internal ToolConfigGT8( IDevice device )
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
			// Builds a fresh list on every read, so callers always get the tests for the drive's
			// current mode and AutoTune limits. An unlisted mode gives an empty list.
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
						options.Add( AutotuneTestType.Inertia_2 );
						break;
					}
					case DriveModeType.CLVSRV:
					{
						options.Add( AutotuneTestType.Stationary );
						options.Add( AutotuneTestType.Rotating );
						options.Add( AutotuneTestType.Inertia_1 );
						options.Add( AutotuneTestType.Inertia_2 );
						// FullStationary is offered only in CLVSRV mode, on top of the four CLV
						// tests.
						options.Add( AutotuneTestType.FullStationary );
						break;
					}
				}

				// Use the AutoTune parameter's limits and mask to remove the
				// tests that the drive does not allow to be selected.
				IParameter autotuneParam = Device.Parameter( @"AutoTune" );
				if ( autotuneParam != null )
				{
					// Walks backwards so removing an entry does not shift the items still to be
					// checked.
					for ( int i = ( options.Count - 1 ); i >= 0; i-- )
					{
						AutotuneTestType option = options[i];
						// The enum value is compared directly against the parameter range. For
						// example, with Minimum 1 and Maximum 2, any test whose value is above 2
						// is dropped.
						if ( ((int)option > autotuneParam.Maximum)
							|| ((int)option < autotuneParam.Minimum)
							|| IsMasked( (int)option, autotuneParam.Mask ) )
						{
							// Remove drops the first matching value. Each test appears only once,
							// so this is the entry at index i.
							options.Remove( option );
						}
					}
				}
				else
				{
					// If the drive does not have AutoTune it cannot use any of the tests !!!
					options.Clear();
				}

				// The list is empty when the drive has no AutoTune parameter or every test was
				// filtered out.
				return options;
			}
		}
		#endregion
	}
}
