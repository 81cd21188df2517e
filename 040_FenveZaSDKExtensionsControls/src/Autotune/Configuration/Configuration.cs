/*
 * Holds the chosen autotune type and the ordered question list for binding, and reports validity
 * from the type alone. IsValid is computed, so a change of Type must raise its change notice by
 * hand; the Questions play no part in validity.
 */
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions;
using System.Linq;
using FenveZa.SDK.Extensions.Controls.Autotune.Types;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration
{
    internal class Configuration : Controls.GuidedSetup.BindableBase, IConfiguration
    {
        private IAutotuneType _type;

        public IAutotuneType Type
        {
            get => _type;
            set => SetProperty(ref _type, value, changedCallback: TypeOnChanged);
        }

        private IOrderedEnumerable<IQuestionModel> _questions;

        public IOrderedEnumerable<IQuestionModel> Questions
        {
            get => _questions;
            set => SetProperty(ref _questions, value);
        }

        /// <summary>
        /// False while no type is set.
        /// </summary>
        public bool IsValid => Type?.IsValid() ?? false;

        private void TypeOnChanged()
        {
            RaisePropertyChanged(nameof(IsValid));
        }
    }
}
