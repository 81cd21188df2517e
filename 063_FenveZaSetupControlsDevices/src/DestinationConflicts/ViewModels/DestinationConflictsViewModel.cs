/*
 * View model that lists a device's destination parameters and flags those pointing at the same
 * target. A rebuild runs at construction, on the device's DestinationPropertyChanged event, and
 * each time the view becomes visible. It clears the list, wraps each qualifying parameter as a
 * monitored ViewParameter, sets each one's target caption and counts duplicates. Later "Value"
 * changes on a listed parameter refresh that caption and the conflict count without a full
 * rebuild. Dispose must be called to detach from the device and end monitoring.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Devices.DestinationConflicts.Parameters;
using FenveZa.Setup.Controls.Devices.Properties;
using FenveZa.Setup.ViewModels;
using FenveZa.UICommon.WPFUserControls.Converters;

namespace FenveZa.Setup.Controls.Devices.DestinationConflicts.ViewModels
{
    /// <summary>
    /// MEF creates a separate instance for each import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DestinationConflictsViewModel : PropertyChangedBase, IDisposable
    {
        private readonly ParameterValueToAlphanumericParameterIdentifierConverter
            _parameterValueToAlphanumericParameterIdentifierConverter =
                new ParameterValueToAlphanumericParameterIdentifierConverter();

        private IDevice _device;

        /// <summary>
        /// Set to true for the length of a rebuild so that bindings can show the list is being
        /// rebuilt.
        /// </summary>
        private bool _updatingList;

        public ObservableCollection<IParameter> ViewParameters { get; } = new ObservableCollection<IParameter>();

        public bool UpdatingList
        {
            set
            {
                if (value != _updatingList)
                {
                    _updatingList = value;

                    OnPropertyChanged("UpdatingList");
                }
            }
            get => _updatingList;
        }

        public bool HasConflicts => NumConflicts > 0;

        public DestinationConflictsViewModel(IDevice device)
        {
            // The device is used without a null check here, so a null device throws.
            _device = device;
            _device.DestinationPropertyChanged += RebuildDestinationConfiltsList;

            RebuildDestinationConfiltsList(null, null);
        }

        /// <summary>
        /// Stops following the device's destinations and stops monitoring the listed parameters.
        /// </summary>
        public void Dispose()
        {
            _device.DestinationPropertyChanged -= RebuildDestinationConfiltsList;
            ClearViewList();
        }

        /// <summary>
        /// Intended for an IsVisibleChanged handler: only becoming visible triggers a rebuild, and
        /// hiding does nothing.
        /// </summary>
        public void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue) RebuildDestinationConfiltsList(null, null);
        }

        /// <summary>
        /// The order matters: clearing first unsubscribes the old entries, captions need the new
        /// entries' values, and duplicates are counted last.
        /// </summary>
        private void RebuildDestinationConfiltsList(object sender, EventArgs e)
        {
            UpdatingList = true;
            ClearViewList();
            GetDestinationParameters();
            GetDestinationCaptions();
            CheckForDuplicates();
            UpdatingList = false;
        }

        private void GetDestinationParameters()
        {
            // Qualifying parameters are writeable, visible destinations outside menu 0.
            if (_device != null)
                foreach (var parameter in _device.Parameters)
                    if (parameter.Destination && parameter.Visible && parameter.Writeable &&
                        parameter.MenuNumber > 0)
                    {
                        var menu = parameter.ParentMenu;

                        // Parameters with no parent menu are kept; only configurable-IO menus are
                        // excluded.
                        if (menu == null || menu.Type != MenuSubType.ConfigurableIO)
                        {
                            var viewParameter = new ViewParameter(parameter.Name, _device);
                            viewParameter.DefaultAsString = GetPValueAsString(
                                viewParameter.Default,
                                viewParameter.DisplayFormat);

                            ViewParameters.Add(viewParameter);

                            // Monitoring is registered with this object as owner and is undone in
                            // ClearViewList.
                            viewParameter.SetMonitoring(this, true);
                            viewParameter.PropertyChanged += OnParameterPropertyChanged;
                        }
                    }
        }

        /// <summary>
        /// The alphanumeric format goes through the identifier converter; every other format uses
        /// the value's ToString.
        /// </summary>
        private string GetPValueAsString(PValue pvalue, int displayFormat)
        {
            switch ((ParameterDisplayFormat)displayFormat)
            {
                case ParameterDisplayFormat.MenuParamNumeric:
                case ParameterDisplayFormat.SlotMenuParameter:
                    return pvalue.ToString();
                case ParameterDisplayFormat.MenuParamAlphaNumeric:
                    return _parameterValueToAlphanumericParameterIdentifierConverter.Convert(
                        pvalue, null, null, CultureInfo.InvariantCulture) as string;
                default:
                    return pvalue.ToString();
            }
        }

        private void ClearViewList()
        {
            // With no device the list is left untouched.
            if (_device != null)
            {
                foreach (var parameter in ViewParameters)
                {
                    parameter.SetMonitoring(this, false);
                    parameter.PropertyChanged -= OnParameterPropertyChanged;
                }

                ViewParameters.Clear();
            }
        }

        private void GetDestinationCaptions()
        {
            foreach (var viewParameter in ViewParameters.Where(p => p is ViewParameter).Cast<ViewParameter>())
                viewParameter.DestinationCaption = GetCaptionForTargetParameter(viewParameter.Value);
        }

        private IParameter ParameterFromValue(PValue pvalue)
        {
            // The integer part gives the menu and FractionAsUInt gives the item. Example: AsInt 4
            // with FractionAsUInt 11 looks up Parameter(4, 11).
            var menu = pvalue.AsInt;
            var item = (int)pvalue.FractionAsUInt;

            return _device.Parameter(menu, item);
        }

        private void CheckForDuplicates()
        {
            // Every parameter that shares a target is counted, so two parameters pointing at the
            // same target give 2 conflicts.
            var totalConflicts = 0;
            foreach (var viewParameter in ViewParameters.Where(p => p is ViewParameter).Cast<ViewParameter>())
            {
                viewParameter.Duplicates = GetIdentifiersOfDuplicates(viewParameter);
                if (viewParameter.HasDuplicate)
                    totalConflicts++;
            }

            NumConflicts = totalConflicts;
        }

        private string[] GetIdentifiersOfDuplicates(IParameter mainParameter)
        {
            var duplicateIdentifiers = new List<string>();

            // A value of 0 means unassigned and never conflicts. Entries are matched by reference
            // so a parameter never counts as its own duplicate.
            if (mainParameter.Value != 0)
                foreach (var parameter in ViewParameters)
                    if (mainParameter != parameter && mainParameter.Value == parameter.Value)
                        duplicateIdentifiers.Add(parameter.Identifier);

            return duplicateIdentifiers.ToArray();
        }

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Rebuild the destination caption
                var p =
                    ViewParameters.FirstOrDefault(x => x == sender) as
                        ViewParameter;
                if (p != null)
                    p.DestinationCaption = GetCaptionForTargetParameter(p.Value);

                // Check for conflicts
                CheckForDuplicates();
            }
        }

        private string GetCaptionForTargetParameter(PValue value)
        {
            // 0 gives the not-assigned text, and a value naming no existing parameter gives the
            // unknown-number text.
            if (value != 0)
            {
                var parameter = ParameterFromValue(value);
                return parameter == null
                    ? SR.UnknownParameterNumber
                    : parameter.Caption;
            }

            return SR.NotAssigned;
        }

        #region Conflicts Display

        private int _numConflicts;

        public int NumConflicts
        {
            set
            {
                // The text and flag are derived from the count, so change notifications are raised
                // for them too.
                if (value != _numConflicts)
                {
                    _numConflicts = value;
                    OnPropertyChanged("NumConflicts");
                    OnPropertyChanged("NumConflictsText");
                    OnPropertyChanged("HasConflicts");
                }
            }
            get => _numConflicts;
        }

        /// <summary>
        /// Example: 3 conflicts formats MultipleConflictsFound with 3; 0 gives the no-conflicts
        /// text.
        /// </summary>
        public string NumConflictsText =>
            _numConflicts == 0 ? SR.NoConflictsFound : string.Format(SR.MultipleConflictsFound, _numConflicts);

        #endregion
    }
}
