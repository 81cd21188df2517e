using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared
{
    /// <summary>
    /// Base class for all Guided openers.
    /// Implements <see cref="ISelectionProvider" > the selection provider </see>
    /// </summary>
    public class ConnectToolViewBase : ConnectToolView, ISelectionProvider, IConnectViewService
    {
        private object _currentSelection;

        /// <summary>
        /// Constructor that enables the vertical scroll bar.
        /// </summary>
        public ConnectToolViewBase()
        {
            // Scroll bars appear only when the content is taller than the view.
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <inheritdoc />
        public void OpenView(string viewIdentifier)
        {
            base.OpenView(viewIdentifier, null);
        }

        #region Selection Stuff

        /// <inheritdoc />
        public void Clear()
        {
            CurrentSelection = null;
        }

        /// <summary>
        /// Gets or sets the current selection.
        /// When set will call <see cref="SelectionChanging" /> and <see cref="SelectionChanged" />
        /// </summary>
        public object CurrentSelection
        {
            get { return _currentSelection; }
            set
            {
                // Don't want to handle cancel.
                SelectionChanging?.Invoke(this, new SelectionChangingArgs(this, new object[] { _currentSelection }));

                // The old value goes into SelectionChanging before it is replaced, so handlers
                // still see what is being left; a cancel request from a handler is ignored.
                _currentSelection = value;

                SelectionChanged?.Invoke(this, new SelectionChangedArgs(this));
            }
        }

        /// <inheritdoc />
        public object[] CurrentSelections { get; set; }

        /// <inheritdoc />
        public int SelectionCount
        {
            get
            {
                // Only the single CurrentSelection counts; CurrentSelections never changes this
                // count, so it is always 0 or 1.
                if (_currentSelection != null)
                {
                    return 1;
                }
                else return 0;
            }
        }

        /// <inheritdoc />
        public event SelectionChangingHandler SelectionChanging;

        /// <inheritdoc />
        public event SelectionChangedHandler SelectionChanged;

        protected void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        protected void OnMouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// A double click moves to the next page through the tab navigation command, if the
        /// DataContext offers one; otherwise nothing happens.
        /// </summary>
        protected void OnToggleButtonDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var tabNavigation = DataContext as Services.TabNavigationService.ITabNavigationService;
            tabNavigation?.CommandNext?.Execute(null);
        }

        #endregion
    }
}
