/*
 * Base view model for the diagnostics pages. It fills SelectionManager through IoC.SatisfyImports
 * when constructed, keeps the parent view model when Initialise is called, and acts as its own
 * selection provider so that help-panel selections reach the selection manager. Derived pages
 * override Initialise, RefreshHelp and Validate. The base versions store the parent, clear the
 * help selection and report success.
 */
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics
{
    public class DiagnosticsViewModelBase : ViewModelBase, ISelectionProvider
    {
        [Import(typeof(ISelectionManager))]
        protected ISelectionManager SelectionManager;

        internal DiagnosticsMainViewModel _mainViewModel;

        private string _warningMessage;

        public DiagnosticsViewModelBase()
        {
            // This has to run in the constructor. Initialise and SetHelpPanelSelection both call
            // Refresh on SelectionManager, so the import must already be in place.
            IoC.SatisfyImports(this);
        }

        public string WarningMessage
        {
            get { return _warningMessage; }
            protected set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;
                    RaisePropertyChanged(() => WarningMessage);
                }
            }
        }

        internal virtual void RefreshHelp()
        {
            SetHelpPanelSelection(null);
        }

        internal virtual void Initialise(DiagnosticsMainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            SelectionManager.Refresh(this);
        }

        internal virtual ValidationCode Validate()
        {
            return ValidationCode.Success;
        }

        #region ISelectionProvider Members

        public void Clear()
        {
        }

        public object CurrentSelection { get; set; }

        /// <summary>
        /// Only a single selection is handled. This getter returns null, the setter discards its
        /// value, and SelectionCount is fixed at 0.
        /// </summary>
        public object[] CurrentSelections
        {
            get
            {
                return null;
            }

            set
            {
                // Do Nothing
            }
        }

        public event SelectionChangedHandler SelectionChanged;

        public event SelectionChangingHandler SelectionChanging;

        public int SelectionCount
        {
            get { return 0; }
        }

        /// <summary>
        /// The manager is refreshed first, then CurrentSelection is stored, then SelectionChanged
        /// is raised. Handlers therefore read the new selection.
        /// </summary>
        protected void SetHelpPanelSelection(object selection)
        {
            SelectionManager.Refresh(this);
            CurrentSelection = selection;
            SelectionChanged?.Invoke(this, new SelectionChangedArgs(this));
        }

        #endregion
    }
}
