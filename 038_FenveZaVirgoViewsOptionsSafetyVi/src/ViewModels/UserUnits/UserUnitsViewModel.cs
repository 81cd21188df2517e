/*
 * Backs an editor for one device user unit: a name, symbol and numerator/denominator ratio with
 * parameter allow and deny lists, plus derivative units that reuse that ratio under a suffixed
 * name and symbol. Every property value lives in one dictionary keyed by property name. Setters
 * compare, store and raise change notification. Once the constructor has finished, they also
 * rebuild or remove the units in the user unit manager and flag unsaved changes. Known ratios read
 * from the parent drive's AMC parameters can be copied in through a command, and saving or undoing
 * is delegated to the manager per device.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.UI;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.SafetyViews.UserUnits;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Strings = FenveZa.Virgo.Views.Options.SafetyViews.UserUnits.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.UserUnits
{
    public class UserUnitsViewModel : ViewModelBase
    {
        /// <summary>
        /// Describes a unit built from the base user unit with its own id, device unit id and
        /// lists, with the suffix appended to the base name and symbol. Either list may be null.
        /// </summary>
        private struct UserUnitDerivativeDescriptor
        {
            public Guid Id { get; }
            public int UnitId { get; }
            public string UnitSuffix { get; }

            public List<string> ParameterWhitelist { get; }
            
            public List<string> ParameterBlacklist { get; }

            public UserUnitDerivativeDescriptor(Guid id, int unitId, string unitSuffix,
                List<string> parameterWhitelist = null,
                List<string> parameterBlacklist = null)
            {
                Id = id;
                UnitId = unitId;
                UnitSuffix = unitSuffix;
                ParameterWhitelist = parameterWhitelist;
                ParameterBlacklist = parameterBlacklist;
            }
        }

        #region Component Fields
        /// <summary>
        /// Stored once by the constructor through Set with nameof, so they sit under the same keys
        /// these getters' caller names look up.
        /// </summary>
        private Guid Id { get { return Get<Guid>(); } }
        private IDevice Device { get { return Get<IDevice>(); } }
        private int UnitId { get { return Get<int>(); } }
        #endregion

        #region UI-Bound Values
        /// <summary>
        /// Each setter passes its own property name through CallerMemberName, so the value is
        /// stored under that name and pushed to the manager when it changes.
        /// </summary>
        public bool UserUnitEnabled { get { return Get<bool>(); } set { SetAndUpdateUserUnit(value); } }
        public string Name { get { return Get<string>(); } set { SetAndUpdateUserUnit(value); } }
        public string Symbol { get { return Get<string>(); } set { SetAndUpdateUserUnit(value); } }
        public decimal Numerator { get { return Get<decimal>(); } set { SetAndUpdateUserUnit(value); } }
        public decimal Denominator { get { return Get<decimal>(); } set { SetAndUpdateUserUnit(value); } }
        public List<string> WhiteList { get { return Get<List<string>>(); } set { SetAndUpdateUserUnit(value); } }
        public List<string> BlackList { get { return Get<List<string>>(); } set { SetAndUpdateUserUnit(value); } }

        /// <summary>
        /// Evaluated lazily on every read. RatioGroup_PropertyChanged raises its notification
        /// whenever any group raises PropertyChanged, so bindings query it again.
        /// </summary>
        public IEnumerable<RatioParameterGroup> ActiveRatioGroups => RatioGroups.Where(group => group.Active);
        #endregion

        #region Support Fields
        /// <summary>
        /// Resolved from the IoC container when the instance is created.
        /// </summary>
        private readonly IUserUnitManager _userUnitManager = IoC.GetInstance<IUserUnitManager>();
        private List<UserUnitDerivativeDescriptor> DerivativeUserUnitDescriptors { get; } = new List<UserUnitDerivativeDescriptor>();
        private List<RatioParameterGroup> RatioGroups { get; } = new List<RatioParameterGroup>();
        #endregion

        /// <summary>
        /// Returns default(T) for a name never stored, so false, zero, null or Guid.Empty before
        /// first assignment. A stored value of another type throws on the cast.
        /// </summary>
        private T Get<T>([CallerMemberName] string name = "")
        {
            if (!_values.ContainsKey(name)) return default(T);
            return (T)_values[name];
        }

        /// <summary>
        /// Lists compare by reference here, so assigning a new list always counts as a change even
        /// when its contents are equal.
        /// </summary>
        private void Set<T>(T value, [CallerMemberName] string name = "")
        {
            if (Equals(value, Get<T>(name))) return;
            _values[name] = value;
            RaisePropertyChanged(name);
        }

        private void SetAndUpdateUserUnit<T>(T value, [CallerMemberName] string name = "")
        {
            if (Equals(Get<T>(name), value)) return;
            Set(value, name);
            // During construction _isInitialized is false, so loading the initial values neither
            // touches the manager nor marks unsaved changes.
            if (_isInitialized)
            {
                UpdateUserUnits();
                HasUnsavedChanges = true;
            }
        }

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// Readonly but assigned at the end of the constructor body, after the initial values and
        /// ratio groups are in place.
        /// </summary>
        private readonly bool _isInitialized = false;

        public UserUnitsViewModel(Guid userUnitId, IDevice device, int deviceUnitId)
        {
            Set(userUnitId, nameof(Id));
            Set(device, nameof(Device));
            Set(deviceUnitId, nameof(UnitId));

            // Must run before _isInitialized becomes true. Otherwise each initial assignment would
            // push units to the manager and set HasUnsavedChanges.
            SetInitialValues();
            InitialiseKnownRatios();

            _isInitialized = true;
        }

        #region Ratio Handling
        private void InitialiseKnownRatios()
        {
            // Accepts a drive directly or an option's parent drive. Any other device gets no known
            // ratios, and ActiveRatioGroups stays empty.
            var drive = Device as IDrive ?? (Device as IOption)?.ParentDrive;
            if (drive == null) return;

            // All three groups take the same AmcSelect parameter first, beside their own numerator
            // and denominator parameters.
            RatioGroups.Add(new RatioParameterGroup(
                "AMC Master", 
                drive.Parameter("AmcSelect"),
                drive.Parameter("AmcMasterUserUnitsRatioNumerator"), 
                drive.Parameter("AmcMasterUserUnitsRatioDenominator")));

            RatioGroups.Add(new RatioParameterGroup(
                "AMC Slave",
                drive.Parameter("AmcSelect"),
                drive.Parameter("AmcSlaveUserUnitsRatioNumerator"),
                drive.Parameter("AmcSlaveUserUnitsRatioDenominator")));

            RatioGroups.Add(new RatioParameterGroup(
                "AMC Output",
                drive.Parameter("AmcSelect"),
                drive.Parameter("AmcOutputUserUnitsRatioNumerator"),
                drive.Parameter("AmcOutputUserUnitsRatioDenominator")));

            foreach (var ratioGroup in RatioGroups) ratioGroup.PropertyChanged += RatioGroup_PropertyChanged;
        }

        private void RatioGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ActiveRatioGroups));
        }

        private ICommand _copySelectedKnownRatioCommand;

        public ICommand CopySelectedKnownRatioCommand
        {
            get
            {
                return _copySelectedKnownRatioCommand ?? (_copySelectedKnownRatioCommand =
                    new DelegateCommand<object>(CopySelectedKnownRatio, CanCopySelectedKnownRatio));
            }
        }

        public bool CanCopySelectedKnownRatio(object selectedRatioObject) { return selectedRatioObject != null; }

        public void CopySelectedKnownRatio(object selectedRatioObject)
        {
            if (!CanCopySelectedKnownRatio(selectedRatioObject)) return;

            // Throws InvalidCastException if the command parameter is not a RatioParameterGroup.
            var ratioGroup = (RatioParameterGroup)selectedRatioObject;

            // Each assignment goes through SetAndUpdateUserUnit. With the unit enabled, the
            // manager is updated twice: first with the copied numerator and the old denominator,
            // then with both copied values.
            Numerator = ratioGroup.NumeratorParameter.Value.AsDecimal;
            Denominator = ratioGroup.DenominatorParameter.Value.AsDecimal;
        }
        #endregion

        #region Initialisation & Closure
        private void SetInitialValues()
        {
            var userUnit = ExistingUserUnit(Id);
            // A missing unit falls back to the default name and symbol, a 1/1 ratio and empty
            // lists. UserUnitEnabled is assigned last and is true only when a unit exists.
            Name = userUnit?.Name ?? SafetyViews.UserUnits.Strings.DefaultUserUnitName;
            Symbol = userUnit?.Symbol ?? SafetyViews.UserUnits.Strings.DefaultUserUnitSymbol;
            Numerator = userUnit?.Numerator ?? Decimal.One;
            Denominator = userUnit?.Denominator ?? Decimal.One;
            WhiteList = userUnit?.ParameterWhitelist ?? new List<string>();
            BlackList = userUnit?.ParameterBlacklist ?? new List<string>();
            UserUnitEnabled = userUnit != null;
        }
        #endregion

        #region Functionality
        private UserUnit ExistingUserUnit(Guid id)
        {
            return _userUnitManager.GetUserUnit(Device, id);
        }

        public void AddDerivative(Guid id, int unitId, string unitSuffix,
                                  List<string> parameterWhiteList = null,
                                  List<string> parameterBlacklist = null)
        {
            var descriptor = new UserUnitDerivativeDescriptor(id, unitId, unitSuffix, parameterWhiteList, parameterBlacklist);
            // Removing first keeps ids unique in the descriptor list and clears any manager entry
            // for that id before the rebuild. Unlike property edits, this path does not set
            // HasUnsavedChanges.
            RemoveDerivative(descriptor.Id);
            DerivativeUserUnitDescriptors.Add(descriptor);
            UpdateUserUnits();
        }

        public void RemoveDerivative(Guid id)
        {
            DerivativeUserUnitDescriptors.RemoveAll(descriptor => descriptor.Id == id);
            // Runs even if the id was never added or the unit is disabled.
            _userUnitManager.Remove(Device, id);
        }

        private void UpdateUserUnits()
        {
            if (!_isInitialized) return;

            // When enabled, rebuilds every unit from the current values. Otherwise removes the
            // base and all derivative units but keeps the descriptors, so re-enabling builds them
            // again.
            if (UserUnitEnabled) AddUserUnits();
            else RemoveUserUnits();
        }

        private void AddUserUnits()
        {
            // With a zero denominator the manager is left as it was, so units already added keep
            // their previous ratio.
            if (Denominator == decimal.Zero) return; // if Denominator is zero, no userUnits need adding.

            var baseUserUnit = new UserUnit(Id, Name, Symbol, Numerator, Denominator, UnitId, WhiteList, BlackList);
            var userUnitList = new List<UserUnit>();
            userUnitList.Add(baseUserUnit);
            // Example: base Name "Gear", Symbol "gr" and suffix "/s" give a derivative named
            // "Gear/s" with symbol "gr/s". It shares the base ratio but uses its own unit id and
            // lists.
            userUnitList.AddRange(DerivativeUserUnitDescriptors.Select(derivativeDescriptor => new UserUnit(derivativeDescriptor.Id, 
                                                                                                             baseUserUnit.Name + derivativeDescriptor.UnitSuffix,
                                                                                                             baseUserUnit.Symbol + derivativeDescriptor.UnitSuffix,
                                                                                                             baseUserUnit.Numerator,
                                                                                                             baseUserUnit.Denominator,
                                                                                                             derivativeDescriptor.UnitId,
                                                                                                             derivativeDescriptor.ParameterWhitelist,
                                                                                                             derivativeDescriptor.ParameterBlacklist)));
            _userUnitManager.Add(Device, userUnitList);
        }

        private void RemoveUserUnits()
        {
            _userUnitManager.Remove(Device, Id);
            foreach (var derivative in DerivativeUserUnitDescriptors) _userUnitManager.Remove(Device, derivative.Id);
        }

        #region IUserUnitService Calls
        /// <summary>
        /// Set only by property edits after construction, and cleared by SaveChanges or
        /// UndoChanges.
        /// </summary>
        public bool HasUnsavedChanges { get { return Get<bool>(); } private set { Set(value); } }
        public void SaveChanges()
        {
            _userUnitManager.SaveChanges(Device);
            HasUnsavedChanges = false;
        }

        public void UndoChanges()
        {
            // Only the manager's state for this device is undone. The property values held here
            // are left as they are.
            _userUnitManager.UndoChanges(Device);
            HasUnsavedChanges = false;
        }
        #endregion
        #endregion
    }
}
