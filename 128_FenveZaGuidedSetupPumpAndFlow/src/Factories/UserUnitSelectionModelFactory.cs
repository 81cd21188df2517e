/*
 * Builds the model for the user unit page in one of two shapes, chosen by whether the unit
 * parameter has a unit model. Without one, it offers a multiple-choice question that lists the
 * setting's user units. With one, it shows the unit parameter as parameter content, adds the
 * accuracy parameter when one exists, and gives both the title help prefix.
 */
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Units;
using FenveZa.GuidedSetup.Shared.Settings.UserUnit;

namespace FenveZa.GuidedSetup.PumpAndFlow.Factories
{
    /// <summary>
    /// The default user unit selection model factory.
    /// </summary>
    public sealed class UserUnitSelectionModelFactory : IUserUnitSelectionModelFactory
    {
        private readonly IUserUnitSetting _userUnitSetting;
        private readonly IUserUnitParameter _userUnitParameter;
        private readonly IUserUnitAccuracy _userUnitAccuracy;

        /// <summary>
        /// Initializes a new instance of the <see cref="CT.Aoi.Factories.UserUnitSelectionModelFactory"/> class.
        /// </summary>
        /// <param name="userUnitSetting">The user unit setting.</param>
        /// <param name="userUnitParameter">The user unit parameter.</param>
        /// <param name="userUnitAccuracy">The user unit accuracy.</param>
        public UserUnitSelectionModelFactory(IUserUnitSetting userUnitSetting, IUserUnitParameter userUnitParameter, IUserUnitAccuracy userUnitAccuracy)
        {
            _userUnitSetting = userUnitSetting;
            _userUnitParameter = userUnitParameter;
            _userUnitAccuracy = userUnitAccuracy;
        }

        /// <inheritdoc />
        public IUserUnitSelectionModel Build(string title = "", string description = "", string question = "",
            IContextHelpModel titleHelpContext = null, IContextHelpModel questionHelpContext = null)
        {
            // Question branch: the items come from the user unit setting, and the preselected
            // answer is the key of the currently selected unit, so the question opens on the
            // stored choice.
            if (_userUnitParameter.UnitModel == null)
            {
                return new UserUnitSelectionModel
                {
                    UnitQuestion = new MultipleChoiceQuestionModel
                    {
                        Question = question,
                        Title = title,
                        Description = description,
                        Items = _userUnitSetting.UserUnits,
                        TitleContextHelp = titleHelpContext,
                        QuestionContextHelp = questionHelpContext,
                        SelectedValue = _userUnitSetting.UserUnitSelected.Key
                    }
                };
            }

            // Parameter branch: the title, description and title help sit on the unit content,
            // while the question text and question help apply only to the question branch above.
            var model = new UserUnitSelectionModel
            {
                UnitModel = new ParameterContentModel
                {
                    Title = title,
                    Description = description,
                    ContextHelp = titleHelpContext,
                    Parameters = new[] { _userUnitParameter.UnitModel }
                }
            };

            // Gives each parameter the title help's prefix; when there is no title help, the
            // prefix passed is null.
            ContextHelpHelper.SetContextHelpPrefix(model.UnitModel.Parameters, titleHelpContext?.ContextHelpPrefix);

            // Without an accuracy parameter, the model is returned with AccuracyModel left unset.
            if (_userUnitAccuracy.AccuracyModel == null) return model;

            // The accuracy content carries only its parameter, with no title or description, and
            // gets the same help prefix as the unit content.
            model.AccuracyModel = new ParameterContentModel { Parameters = new[] { _userUnitAccuracy.AccuracyModel } };
            ContextHelpHelper.SetContextHelpPrefix((model.AccuracyModel.Parameters), titleHelpContext?.ContextHelpPrefix);

            return model;
        }
    }
}
