/*
 * Groups unit selection view models: one multiple-choice question and parameter content view
 * models for unit and accuracy.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Units
{
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    public interface IUserUnitSelectionViewModel
    {
        IMultipleChoiceQuestionViewModel UnitQuestionViewModel { get; }

        IParameterContentViewModel UnitViewModel { get; }

        IParameterContentViewModel AccuracyViewModel { get; }
    }
}
