/*
 * Code-behind for the tab that saves or exports a scope setup. A constructor flag chooses whether
 * the save button shows save or export caption and tooltip text. Both texts are change-notified
 * properties. The buttons pass reset-to-default, save-as and CSV export requests to the scope
 * control or its scope manager, and each request is skipped when its target is missing.
 */
using System.Windows;
using FenveZa.Setup.Controls.Scope.Properties;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
    /// <summary>
    /// Interaction logic for SaveExportTab.xaml
    /// </summary>
    public partial class SaveExportTab : ScopeTab
    {
        /// <summary>
        /// Holds the save-mode text by default; export mode replaces it in the constructor.
        /// </summary>
        private string _saveAsCaption = SR.SaveAs;
        public string SaveAsCaption
        {
            get { return this._saveAsCaption; }
            set
            {
                if (this._saveAsCaption == value)
                {
                    return;
                }
                this._saveAsCaption = value;
                this.OnPropertyChanged(nameof(SaveAsCaption));
            }
        }

        private string _saveAsToolTip = SR.SaveAsToolTip;
        public string SaveAsToolTip
        {
            get { return this._saveAsToolTip; }
            set
            {
                if (this._saveAsToolTip == value)
                {
                    return;
                }
                this._saveAsToolTip = value;
                this.OnPropertyChanged(nameof(SaveAsToolTip));
            }
        }

        public SaveExportTab(bool modeExport)
        {
            // The captions are assigned before InitializeComponent, so the XAML already finds the
            // export texts when it loads.
            if (modeExport)
            {
                this.SaveAsCaption = SR.Export;
                this.SaveAsToolTip = SR.ExportToolTip;
            }
            this.InitializeComponent();
        }

        /// <summary>
        /// Only calls the base implementation and adds no behaviour of its own.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private void ButtonDefault_OnClick(object sender, RoutedEventArgs e)
        {
            // Resetting to defaults is skipped when no scope control is attached.
            if (this.ScopeControl != null)
            {
                this.ScopeControl.DefaultDefinition();
            }
        }

        /// <summary>
        /// Save
        /// </summary>
        private void buttonSaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (this.ScopeControl != null)
            {
                this.ScopeControl.RequestSaveAs();
            }
        }

        /// <summary>
        /// Export as csv
        /// </summary>
        private void buttonExportCSV_Click(object sender, RoutedEventArgs e)
        {
            // Only the scope manager is checked for null here, while ScopeControl itself is
            // dereferenced directly.
            if (this.ScopeControl.ScopeManager != null)
            { 
                this.ScopeControl.ScopeManager.SaveAsCSV();
            }
        }
    }
}
