/*
 * Holds a multiple-choice question made of a title, description, question text, selectable items
 * as long-keyed pairs, and the chosen key. Only SelectedValue raises a property change, and only
 * when its value actually changes. All other properties, including the two context-help models,
 * are plain auto-properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Models.Content
{
    public sealed class MultipleChoiceQuestionModel : BindableBase, IMultipleChoiceQuestionModel
    {
        /// <summary>
        /// Backs SelectedValue and starts at 0 until a value is assigned.
        /// </summary>
        private long _selectedItem;

        #region Implementation of IMultipleChoiceQuestionModel
        public string Title { get; set; }
        public string Description { get; set; }
        public string Question { get; set; }
        public IEnumerable<NullableKeyValuePair<long, string>> Items { get; set; }
        public long SelectedValue
        {
            get { return _selectedItem; }
            set
            {
                // Equals on two boxed longs compares their values, so assigning the current key
                // again raises no notification.
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                // The string has to match the property name, or bindings to SelectedValue will not
                // update.
                RaisePropertyChanged("SelectedValue");
            }
        }
        #endregion
        public IContextHelpModel TitleContextHelp { get; set; }
        public IContextHelpModel QuestionContextHelp { get; set; }
    }
}
