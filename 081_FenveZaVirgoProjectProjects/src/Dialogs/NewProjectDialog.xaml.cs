using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.WindowsAPICodePack.Dialogs;
using NLog;
using FenveZa.Common.Weak;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Templates;
using FenveZa.Virgo.Project.Projects.Validators;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace FenveZa.Virgo.Project.Projects.Dialogs
{
    /// <summary>
    /// Interaction logic for NewProjectDialog.xaml
    /// </summary>
    public partial class NewProjectDialog : IDataErrorInfo, INotifyPropertyChanged
    {

        #region Private Fields

        /// <summary>
        /// The weak event manager
        /// </summary>
        private readonly FenveZa.Common.Weak.WeakEventManager WeakEventManager = new FenveZa.Common.Weak.WeakEventManager();

        /// <summary>
        /// Filled by MEF in the constructor's SatisfyImports call; stays null if composition fails
        /// before that.
        /// </summary>
        [ImportMany(typeof(IProjectTemplate))]
        private List<IProjectTemplate> _templates;

        [Import]
        private IProjectFactory _projectFactory;


        /// <summary>
        /// Holds the name and path rules behind both the indexer errors and IsValid.
        /// </summary>
        private readonly NewProjectValidator _validator = new NewProjectValidator();


        private bool _isValid;
        #endregion

        #region Constructors

        /// <summary>
        /// Any failure while composing or reading defaults is logged as a warning, so the dialog
        /// still opens, possibly with empty fields.
        /// </summary>
        public NewProjectDialog()
        {
            InitializeComponent();

            try
            {
                // Owner must be set before ShowDialog for CenterOwner placement to use the main
                // window.
                Owner = Application.Current.MainWindow;
                FenveZa.Core.IoC.SatisfyImports(this);

                if (_templates != null)
                {
                    // Preselects one fixed template by identifier; when none matches,
                    // SelectedTemplate stays null and the create command then does nothing.
                    SelectedTemplate = _templates.FirstOrDefault(t => Equals(t.Identifier, Guid.Parse("{D86C4C20-27BF-4FAA-A096-D45354870658}")));
                }

                ProjectPath = _projectFactory.DefaultNewProjectDirectory;
                // The unique name is generated against the default folder, so it must follow the
                // path assignment.
                ProjectName = _projectFactory.GenerateUniqueProjectName(ProjectPath);
                // DataContext is set last so the first binding pass reads the path and name
                // already filled in.
                DataContext = this;

                ContentRendered += (o, e) =>
                {
                    _projectName.SelectAll();
                    // After the first render the window keeps its size instead of growing with
                    // content.
                    SizeToContent = SizeToContent.Manual;
                };
            }
            catch (Exception exception)
            {
                LogManager.GetCurrentClassLogger().Warn(exception, exception.Message);
            }

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the project path.
        /// </summary>
        /// <value>
        /// The project path.
        /// </value>
        public string ProjectPath { get; set; }


        /// <summary>
        /// Gets or sets the project name.
        /// </summary>
        /// <value>
        /// The project name.
        /// </value>
        public string ProjectName { get; set; }


        /// <summary>
        /// Gets or sets the selected project template.
        /// </summary>
        /// <value>
        /// The selected project template.
        /// </value>
        public IProjectTemplate SelectedTemplate { get; set; }


        /// <summary>
        /// The name check takes the path as well, so the same name can be valid in one folder and
        /// not in another.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return _validator.IsValidName(ProjectPath, ProjectName) && _validator.IsValidPath(ProjectPath);
            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <returns>An error message indicating what is wrong with this object. The
        ///   default is an empty string ("").
        ///   </returns>
        public string Error => string.Empty;

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are held through the weak event manager, so subscribers are not kept alive
            // by this dialog.
            add { WeakEventManager.AddEventHandler(value, "PropertyChanged"); }
            remove { WeakEventManager.RemoveEventHandler(value, "PropertyChanged"); }
        }

        #endregion
        #region Private Methods


        /// <summary>
        /// Called on OK button click.
        /// </summary>
        /// <param name="sender">The sender control.</param>
        /// <param name="e">The event.</param>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }


        /// <summary>
        /// Called on Browse button click.
        /// </summary>
        /// <param name="sender">The sender control.</param>
        /// <param name="args">The arguments.</param>
        public void OnBrowseForFolder(object sender, RoutedEventArgs args)
        {
            var folderBrowser = new CommonOpenFileDialog
            {
                InitialDirectory = ProjectPath,
                IsFolderPicker = true
            };

            if (folderBrowser.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // The name is re-raised along with the path because its validity depends on the
                // chosen folder.
                ProjectPath = folderBrowser.FileName;
                RaisePropertyChanged("ProjectPath");
                RaisePropertyChanged("ProjectName");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified column name.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="columnName">Name of the column.</param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                string result;
                switch (columnName)
                {
                    case "ProjectPath":
                        result = _validator.GetErrorForPath(ProjectPath);
                        break;
                    case "ProjectName":
                        result = _validator.GetErrorForName(ProjectPath, ProjectName);
                        break;
                    default:
                        result = null;
                        break;
                }
                // Each validation query re-raises IsValid so the OK button's IsEnabled binding
                // follows every edit.
                RaisePropertyChanged("IsValid");

                return result;
            }
        }


        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// A double click closes with success only while both name and path pass validation.
        /// </summary>
        private void ListBoxTemplates_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (IsValid)
                DialogResult = true;
        }
    }
}
