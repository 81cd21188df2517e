using System.Collections.Generic;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.EncoderSlot;
using System.Linq;

namespace RENLEZA.Aoi.Services.ContentService.Encoder.F600
{
    public class EncoderViewModelContentService : IEncoderViewModelContentService
	{
		private readonly IParameterContentModelFactory _parameterContentModelFactory;

		public EncoderViewModelContentService(IParameterContentModelFactory parameterContentModelFactory)
		{
			_parameterContentModelFactory = parameterContentModelFactory;
		}

		/// <summary>
		/// Builds the feedback device type screen from the model's type parameters with an empty
		/// description.
		/// </summary>
		public IParameterContentModel EncoderTypeContent(IEncoderModel model)
		{
			IEnumerable<IParameterModel> parameters = model.TypeModels;
			return _parameterContentModelFactory.Build(parameters, Resources.EncoderViewEncoderTypeTitle, "", new ContextHelpModel()
			{
				ContextHelpId = "fb-FeedbackDeviceType"
			});
		}

		/// <summary>
		/// Builds the feedback settings screen, falling back to a content model that carries only a
		/// title and an explanatory message when no parameters exist.
		/// </summary>
		public IParameterContentModel FeedbackLocationContent(IEncoderModel model)
		{
			// Copied to a list so the encoder bit parameters can be appended without touching the
			// model's own collection; they always come after the setup parameters.
			var setupParameters = model.SetupModels.ToList();
			setupParameters.AddRange(model.EncoderBitsModels);

			// if any parameters are returned, use them. Otherwise, tell the user that it can't be populated
			return setupParameters.Any() ? _parameterContentModelFactory.Build(setupParameters, 
				Resources.EncoderViewEncoderSettingsTitle,
				string.Format(Resources.EncoderViewModel_F600_EncoderSetup_Description, model.DefaultName),
				new ContextHelpModel()
				{
					ContextHelpId = "fb-FeedbackDeviceType"
				}) : _parameterContentModelFactory.Build(Resources.EncoderViewEncoderSettingsTitle, Resources.EncoderViewModel_F600_EncoderSetupError_Description,
				new ContextHelpModel()
				{
					ContextHelpId = "fb-FeedbackDeviceType"
				});
		}
	}
}
