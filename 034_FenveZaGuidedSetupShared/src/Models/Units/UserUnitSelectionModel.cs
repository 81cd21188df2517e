/*
 * A bindable holder for the multiple-choice question used to pick a unit, and the parameter
 * content models for that unit and its accuracy; the plain auto-properties raise no change
 * notifications themselves.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Models.Units
{
    public sealed class UserUnitSelectionModel: BindableBase, IUserUnitSelectionModel
    {
        public IMultipleChoiceQuestionModel UnitQuestion { get; set; }
        public IParameterContentModel UnitModel { get; set; }
        public IParameterContentModel AccuracyModel { get; set; }
    }
}
