/*
 * Builds the parameter content for the encoder setup pages from an encoder model, handing
 * parameter lists, a resource title and description, and a shared context-help id to the injected
 * factory. The type page uses the model's type parameters; the feedback page combines setup and
 * encoder-bit parameters and falls back to an error description when there are none.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using System.Collections.Generic;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Linq;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Encoder
{
    public class EncoderViewModelContentService : IEncoderViewModelContentService
	{
		private readonly IParameterContentModelFactory _parameterContentModelFactory;

		public EncoderViewModelContentService(IParameterContentModelFactory parameterContentModelFactory)
		{
			_parameterContentModelFactory = parameterContentModelFactory;
		}

		public IParameterContentModel EncoderTypeContent(IEncoderModel model)
		{
			IEnumerable<IParameterModel> parameters = model.TypeModels;
			// The type page passes an empty description; its help topic is the same one the
			// feedback page uses.
			return _parameterContentModelFactory.Build(parameters, Resources.EncoderViewEncoderTypeTitle, "", new ContextHelpModel()
			{
				ContextHelpId = "fb-FeedbackDeviceType"
			});
		}

		public IParameterContentModel FeedbackLocationContent(IEncoderModel model)
		{
			// ToList copies the setup parameters into a new list, so the additions below leave
			// model.SetupModels untouched.
			var setupParameters = model.SetupModels.ToList();
			// The speed scaling entry (numerator, denominator or decimal control) is left out: no
			// parameter names for these fields are given in the tree.
			IParameterModel speedScalingNumeratorModel = null;

			if(speedScalingNumeratorModel != null)
			{
				setupParameters.Add(speedScalingNumeratorModel);
			}
			// Encoder bit parameters come after the setup parameters, which sets the display
			// order; the description below inserts the model's default name.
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
