/*
 * Groups a unit choice question with content for the unit parameters and their accuracy.
 */
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Models.Units
{
    public interface IUserUnitSelectionModel
    {
        IMultipleChoiceQuestionModel UnitQuestion { get; set; }
        IParameterContentModel UnitModel { get; set; }
        IParameterContentModel AccuracyModel { get; set; }
    }
}
