/*
 * Combines a multiple-choice unit question with parameter groups for the unit and its accuracy.
 */
namespace RENLEZA.Aoi.ViewModels.Units
{
	using Content;

	public interface IUserUnitSelectionViewModel
	{
		IMultipleChoiceQuestionViewModel UnitQuestionViewModel { get; }
		IParameterContentViewModel UnitViewModel { get; }
		IParameterContentViewModel AccuracyViewModel { get; }
	}
}
