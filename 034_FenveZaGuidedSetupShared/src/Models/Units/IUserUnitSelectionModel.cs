/*
 * Groups a multiple-choice unit question with separate unit and accuracy content blocks, all of
 * them settable.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Models.Units
{
    public interface IUserUnitSelectionModel
    {
        IMultipleChoiceQuestionModel UnitQuestion { get; set; }

        IParameterContentModel UnitModel { get; set; }

        IParameterContentModel AccuracyModel { get; set; }
    }
}
