namespace FenveZa.SDK.Extensions.Controls.Autotune.DataModel
{
    using System.Windows.Input;
    using GuidedSetup;

    /// <summary>
    /// One answer of an autotune question, shown as a radio button of the question's group; the
    /// commands run when the button is checked or unchecked.
    /// </summary>
    public class AnswerSelectionDataModel : BindableBase
    {
        private bool _isChecked;

        public AnswerSelectionDataModel(string name, string groupName, long selectionControlType)
        {
            Name = name;
            GroupName = groupName;
            SelectionControlType = selectionControlType;
        }

        public string Name { get; }

        public string GroupName { get; }

        public long SelectionControlType { get; }

        public ICommand CommandChecked { get; set; }

        public ICommand CommandUnchecked { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }
    }
}
