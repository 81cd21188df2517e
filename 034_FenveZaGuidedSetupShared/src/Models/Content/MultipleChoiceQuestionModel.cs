/*
 * Holds one multiple-choice question with title, description, question text, answer items and help
 * links; only the selected value raises change notifications, through the base class's
 * SetProperty.
 */
using System.Collections.Generic;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.Models.Content
{
    /// <summary>
    /// Answer keys are long; SelectedValue starts at zero until a key is chosen.
    /// </summary>
    public sealed class MultipleChoiceQuestionModel : BindableBase, IMultipleChoiceQuestionModel
    {
        private long _selectedItem;

        public string Title { get; set; }
        public string Description { get; set; }
        public string Question { get; set; }
        /// <summary>
        /// Replacing Items, or any text or help property, raises no change notification, so bound
        /// views see only values set before binding.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> Items { get; set; }

        public long SelectedValue
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value); }
        }

        public IContextHelpModel TitleContextHelp { get; set; }
        public IContextHelpModel QuestionContextHelp { get; set; }
    }
}
