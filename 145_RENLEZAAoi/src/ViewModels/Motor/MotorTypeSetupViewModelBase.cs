/*
 * Handles choosing a motor from a catalogue and filtering the list. The full list is loaded once
 * from the supplied delegate into MotorSource. Motors is the observable list that the filter
 * refills. Choosing SelectedMotor copies the motor's values into the single shared parameter view
 * model, clamping each one to its range, and sets the filter text to that motor's model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.ViewModels.Content;
using FenveZa.Common.Utils.MVVM.Commands;

namespace RENLEZA.Aoi.ViewModels.Motor
{
    public abstract class MotorTypeSetupViewModelBase<T> : BindableBase where T : MotorViewModelBase
    {
        private readonly IParameterContentViewModel _motorParametersViewModel;
        private ICommand _commandClearFilter;
        private IParameterContentViewModel _editingMotor;
        private string _filterText;
        private T _selectedMotor;

        protected MotorTypeSetupViewModelBase(IContextHelpService contextHelpService, Func<List<T>> getSourceMotors, IParameterContentViewModel motorParametersViewModel)
        {
            ContextHelpService = contextHelpService;
            _motorParametersViewModel = motorParametersViewModel;
            // Clearing goes through the FilterText setter, which restores the full list.
            CommandClearFilter = new DelegateCommand(() => { FilterText = string.Empty; });
            // The source is called once; after this, filtering only narrows MotorSource and never
            // reloads it.
            MotorSource = getSourceMotors();
            Motors = new ObservableCollection<T>(MotorSource);
            // Passing null leaves parameter values untouched but still returns the shared
            // parameter object.
            EditingMotor = GetEditingMotorConnectParametersViewModel(null);
        }

        public IContextHelpService ContextHelpService { get; }

        public ICommand CommandClearFilter
        {
            get => _commandClearFilter;
            set => SetProperty(ref _commandClearFilter, value);
        }

        public IParameterContentViewModel EditingMotor
        {
            get => _editingMotor;
            set => SetProperty(ref _editingMotor, value);
        }

        public string FilterText
        {
            get => _filterText;
            set
            {
                SetProperty(ref _filterText, value);
                // Filtering runs on every assignment, including one made from selecting a motor.
                FilterMotors(_filterText);
            }
        }

        public ObservableCollection<T> Motors { get; }

        public IEnumerable<T> MotorSource { get; }

        public T SelectedMotor
        {
            get => _selectedMotor;
            set
            {
                SetProperty(ref _selectedMotor, value);
                // Each selection returns the same parameter instance, so its values are
                // overwritten rather than replaced.
                EditingMotor = GetEditingMotorConnectParametersViewModel(value);
            }
        }

        public void FilterMotors(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                SetMotors(MotorSource);
                return;
            }
            // Every space-separated word must appear somewhere in Model, ignoring case. For
            // example, "ab 12" matches "AB-1200", and blank text shows every motor.
            string[] keywords = text.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            SetMotors(MotorSource.Where(x => keywords.All(k => x.Model.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0)));
        }

        public IParameterContentViewModel GetEditingMotorConnectParametersViewModel(T motorInductionViewModel)
        {
            PropertyInfo[] categoryPropertyInfo = typeof(T).GetProperties();
            foreach (var pModel in _motorParametersViewModel.Parameters)
            {
                // Parameters with no property of the same name on T are skipped.
                PropertyInfo pInfo = categoryPropertyInfo.SingleOrDefault(x => x.Name == pModel.Name);
                if (pInfo != null)
                {
                    if (motorInductionViewModel != null)
                    {
                        var value = pInfo.GetValue(motorInductionViewModel, null);
                        // The value is unboxed as decimal, so every matching property must be
                        // decimal. The pole count is halved: 4 poles gives 2.
                        decimal value2 = pModel.Name == nameof(MotorInductionViewModel.NumberOfMotorPoles)
                            ? (decimal)value / 2
                            : (decimal)value;
                        // The value is clamped into the parameter's range. With Minimum 1 and
                        // Maximum 10, an input of 12 becomes 10 and 0 becomes 1. Both bounds must
                        // have values.
                        pModel.SetValue(Math.Min(Math.Max(value2, pModel.Minimum.Value), pModel.Maximum.Value));
                    }
                }
            }
            if (motorInductionViewModel != null)
            {
                // Setting the filter to the chosen model narrows the list to motors whose names
                // contain each word of that model.
                FilterText = motorInductionViewModel.Model;
            }
            return _motorParametersViewModel;
        }

        public void SetMotors(IEnumerable<T> models)
        {
            // The same collection instance is refilled so that bindings to Motors stay attached.
            Motors.Clear();
            Motors.AddRange(models);
        }
    }
}
