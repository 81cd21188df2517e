/*
 * Extends the encoder model with a settable sequence of advanced AMC setup parameter models.
 * Construction passes straight to the base model, and each assigned sequence is handed to
 * RegisterEvents as the callback given to SetProperty.
 */
namespace RENLEZA.Aoi.Models.EncoderSlot
{
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using RENLEZA.Aoi.Constants;
	using RENLEZA.Aoi.Functions.EncoderSlot;
	using FenveZa.Parameters;
	using RENLEZA.Aoi.Models;

	#endregion

	/// <summary>
	/// <see cref="IEncoderWithAmcModel"/>
	/// </summary>
	public class EncoderWithAmcModel : EncoderModel, IEncoderWithAmcModel
	{
		#region Fields

		/// <summary>
		/// Starts as an empty sequence rather than null, so callers can enumerate it before
		/// anything is assigned.
		/// </summary>
		private IEnumerable<IParameterModel> _advancedAmcSetupModels = Enumerable.Empty<IParameterModel>();

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor that assigns the functions of the model
		/// </summary>
		public EncoderWithAmcModel(EncoderDrivePortOrder encoderDrivePortOrder, string defaultName, Func<string, IParameter> findParameterByNameFunc, IEncoderModelFunctions encoderModelFunctions) :
			base(encoderDrivePortOrder, defaultName, findParameterByNameFunc, encoderModelFunctions)
		{
		}

		#endregion
        
		#region Public methods

		/// <summary>
		/// <see cref="IEncoderWithAmcModel.AdvancedAmcSetupModels"/>
		/// </summary>
		public IEnumerable<IParameterModel> AdvancedAmcSetupModels
		{
			get => _advancedAmcSetupModels;
			// RegisterEvents receives the new value, not the old field, as the action passed to
			// SetProperty.
			set => SetProperty(ref _advancedAmcSetupModels, value, nameof(AdvancedAmcSetupModels), () => RegisterEvents(value));
		}

		#endregion
	}
}
