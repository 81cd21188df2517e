/*
 * Shared logic for a motor setup page. It holds a fixed catalogue of motor view models, a filtered
 * observable list shown to the user, and one parameter panel that is reused for whichever motor is
 * selected. Setting FilterText filters the list again. Selecting a motor copies its values into
 * the panel by matching property names, then sets FilterText to that motor's model name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor
{
    public abstract class MotorTypeSetupViewModelBase<T> : BindableBase where T : MotorViewModelBase
    {
        private readonly IParameterContentViewModel _motorParametersViewModel;
        private ICommand _commandClearFilter;
        private IParameterContentViewModel _editingMotor;
        private string _filterText;
        private T _selectedMotor;

        protected MotorTypeSetupViewModelBase(
            IContextHelpService contextHelpService,
            Func<List<T>> getSourceMotors,
            IParameterContentViewModel motorParametersViewModel
        )
        {
            ContextHelpService = contextHelpService;
            _motorParametersViewModel = motorParametersViewModel;

            CommandClearFilter = new DelegateCommand(() => { FilterText = string.Empty; });

            // The catalogue is read once and Motors starts as a copy of it. The panel is then
            // prepared with no motor: default(T) is null, so every value copy is skipped.
            MotorSource = getSourceMotors.Invoke();
            Motors = new ObservableCollection<T>(MotorSource);
            EditingMotor = GetEditingMotorConnectParametersViewModel(default(T));
        }

        public IContextHelpService ContextHelpService { get; }

        public ICommand CommandClearFilter
        {
            get => _commandClearFilter;
            set => SetProperty(ref _commandClearFilter, value, nameof(CommandClearFilter));
        }

        public IParameterContentViewModel EditingMotor
        {
            get => _editingMotor;
            set => SetProperty(ref _editingMotor, value, nameof(EditingMotor));
        }

        public string FilterText
        {
            get => _filterText;
            set
            {
                SetProperty(ref _filterText, value, nameof(FilterText));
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
                SetProperty(ref _selectedMotor, value, nameof(SelectedMotor));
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

            // Every space-separated word must occur in Model, ignoring case: the text "ab 12"
            // keeps a model "XAB-120" but drops "XAB-300".
            string[] keywords = text.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            SetMotors(MotorSource.Where(x => keywords.All(k => x.Model.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0)));
        }

        public IParameterContentViewModel GetEditingMotorConnectParametersViewModel(T motorInductionViewModel)
        {
            PropertyInfo[] mv = typeof(T).GetProperties();

            foreach (IParameterViewModel pModel in _motorParametersViewModel.Parameters)
            {
                PropertyInfo pv = mv.SingleOrDefault(x => x.Name == pModel.Name);

                if (pv != null && motorInductionViewModel != null)
                {
                    // Matched properties must hold decimals, since the boxed value is unboxed to
                    // decimal; the pole count is halved, so 4 becomes 2.
                    decimal value = pModel.Name == nameof(MotorViewModelBase.NumberOfMotorPoles)
                                        ? (decimal)(pv.GetValue(motorInductionViewModel)) / 2
                                        : (decimal)(pv.GetValue(motorInductionViewModel));
                    // Clamps the value into the parameter's range, so Minimum and Maximum must
                    // both be set: 250 with a range of 0 to 200 is stored as 200.
                    pModel.SetValue(Math.Min(Math.Max(value, pModel.Minimum.Value), pModel.Maximum.Value));
                }
            }

            // Assigning FilterText runs FilterMotors again, so after a selection the list narrows
            // to models containing every word of the selected name.
            if(motorInductionViewModel != null) FilterText = motorInductionViewModel.Model;
            return _motorParametersViewModel;
        }

        public void SetMotors(IEnumerable<T> models)
        {
            Motors.Clear();
            Motors.AddRange(models);
        }
    }
}
