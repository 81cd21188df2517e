/*
 * Holds, without change, the unit question, unit parameter and accuracy parameter view models of
 * the user-unit page. Because the constructor is private, instances come only from the nested
 * Builder. Build copies the builder's current properties, and any property left unset stays null.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;

namespace FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Units
{
    public class UserUnitSelectionViewModel : IUserUnitSelectionViewModel
    {
        private UserUnitSelectionViewModel(Builder builder)
        {
            UnitQuestionViewModel = builder.UnitQuestion;
            UnitViewModel = builder.UnitModel;
            AccuracyViewModel = builder.AccuracyModel;
        }

        public IMultipleChoiceQuestionViewModel UnitQuestionViewModel { get; }
        public IParameterContentViewModel UnitViewModel { get; }
        public IParameterContentViewModel AccuracyViewModel { get; }

        public class Builder
        {
            public IMultipleChoiceQuestionViewModel UnitQuestion { get; set; }
            public IParameterContentViewModel UnitModel { get; set; }
            public IParameterContentViewModel AccuracyModel { get; set; }
            public IUserUnitSelectionViewModel Build()
            {
                // The builder can be reused. Each call makes a new instance holding the values set
                // at that moment.
                return new UserUnitSelectionViewModel(this);
            }
        }
    }
}
