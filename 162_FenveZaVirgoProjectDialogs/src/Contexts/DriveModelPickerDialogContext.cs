/*
 * Dialog context for choosing a drive model, exported for MEF as a new instance per import.
 * Validation runs through IDataErrorInfo: when the binding engine asks about a column, the indexer
 * returns a not-specified warning for "Model" while no model is chosen. The base class's
 * IsValidChanged therefore fires as a side effect of the UI querying errors.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Dialogs.Strings;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;

namespace FenveZa.Virgo.Project.Dialogs.Contexts
{
    [Export(typeof(IDriveModelPickerDialogContext))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DriveModelPickerDialogContext : DialogContext, IDriveModelPickerDialogContext, IDataErrorInfo
    {
        private IModel _model;

        #region Properties

        public IModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                if (_model != value)
                {
                    _model = value;
                    this.RaisePropertyChanged(() => Model);
                }
            }
        }

        #endregion

        #region IDataErrorInfo Members

        public string Error
        {
            get { return String.Empty; }
        }

        public string this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName == "Model") // inform the UI of an error in the model field.
                {
                    if (!IsValidModel(Model))
                    {
                        result = DriveModelPickerDialog.ModelWarningNotSpecified;
                    }
                }
                // Recomputed on every indexer call whatever the column, so validity stays current
                // even when the query is for another property; a null Model makes it false.
                IsValid = GetIsValid();
                return result;
            }
        }

        #endregion

        #region Methods

        private bool GetIsValid()
        {
            return IsValidModel(Model);
        }

        private static bool IsValidModel(IModel model)
        {
            return model != null;
        }

        #endregion

    }
}
