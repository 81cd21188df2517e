/*
 * Plain holder grouping a unit question with unit and accuracy parameter content models; its
 * auto-properties raise no change notification.
 */
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi;
using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.Models.Units
{
    public sealed class UserUnitSelectionModel: BindableBase, IUserUnitSelectionModel
    {
        public IMultipleChoiceQuestionModel UnitQuestion { get; set; }
        public IParameterContentModel UnitModel { get; set; }
        public IParameterContentModel AccuracyModel { get; set; }
    }
}
