using System.Collections.Generic;
using System.Collections.ObjectModel;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters
{
	/// <summary>
	/// Represents a collection of parameters that can be altered
	/// during an autotune test
	/// </summary>
	internal class TunableParameterCollection : ReadOnlyCollection<TunableParameter>
	{
		#region "Construction Methods"

		/// <summary>
		/// The list is wrapped, not copied, so later changes to it by whoever owns it show through
		/// this collection.
		/// </summary>
		public TunableParameterCollection(IList<TunableParameter> tunableParameters) : base(tunableParameters)
		{
			Logger.Debug("Created collection containing {0} parameters", tunableParameters.Count);
		}

		#endregion

		#region "Internal Enumeration Methods"

		/// <summary>
		/// Save the drive's original tunable values
		/// </summary>
		internal void SaveOriginalTunableValues()
		{
			Logger.Info("Saving original tunable values");
			foreach (var tunableParameter in this)
			{
				tunableParameter.SaveOriginalTunableValue();
			}
		}
		
		#endregion

		#region "Private Static Fields"

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#endregion
	}
}
