/*
 * Keeps a bindable CursorValues property in step with the scope plotter's cursor readings. Once
 * the template is applied it subscribes to the plotter's CursorUpdated event, and each update
 * copies fresh readings in through GetCursorDataValues. Showing cursors also reads values at once,
 * while hiding them leaves the last readings in place.
 */
using FenveZa.Scope;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
    /// <summary>
    /// Cursors Interaction Tab.
    /// </summary>
    public partial class CursorsTab : ScopeTab
    {
        private CursorDataValues _cursorDataValues;

        public CursorDataValues CursorValues
        {
            // The setter raises the change notification so that bound controls show each new
            // reading set.
            get => _cursorDataValues; set { _cursorDataValues = value; OnPropertyChanged("CursorValues"); }
        }

        #region Constructors
        public CursorsTab()
        {
            InitializeComponent();
        }

        #endregion
        #region Public Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If ScopeControl is null here, no subscription is made and cursor moves never refresh
            // CursorValues.
            if (ScopeControl != null)
            {
                ScopeControl.SeriesPlotterControl.CursorUpdated += OnCursorUpdated;
            }
        }

        #endregion

        #region Private Methods

        private void OnCursorUpdated(object sender, EventArgs e)
        {
            this.ScopeControl.SeriesPlotterControl.GetCursorDataValues(out var cursorValues);
            CursorValues = cursorValues;
        }

        private void OnShowCursors(object sender, EventArgs e)
        {
            this.ScopeControl.SeriesPlotterControl.Cursors = true;
            // Reading straight after enabling fills the display without waiting for a
            // CursorUpdated event.
            this.ScopeControl.SeriesPlotterControl.GetCursorDataValues(out var cursorValues);
            CursorValues = cursorValues;
        }

        private void OnHideCursors(object sender, EventArgs e)
        {
            // CursorValues is not cleared, so the last readings remain visible.
            this.ScopeControl.SeriesPlotterControl.Cursors = false;
        }

        #endregion
    }
}
