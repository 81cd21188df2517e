/*
 * Builds the function entries a safety setup screen offers for one device group, using the group's
 * name to decide how many entries to create and of which kind. The constructor registers the
 * template as the parent view model's selected template, reads the group name, and creates the
 * entries; Group must be set before the name is parsed, and parsing must come before creation.
 * After that, the parent asks for free entries through GetNextUnusedFunction, returns them through
 * Release, and refreshes IsEnabled through RefreshAvailableFunctions. Logic gate usage is counted
 * in the parent's LogicGateCount, which every template of that parent shares. Menus added later
 * through AddMenu decide the encoder and input/output properties.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Properties;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
    using global::FenveZa.DeviceSupport.Resources;

    using IGroup = FenveZa.Common.Devices.IGroup;
    using System.IO;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// View model for one template; each instance owns a fixed set of function entries of a single
    /// type.
    /// </summary>
    public class FunctionTemplate : ViewModelBase
    {
        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The list of menus.
        /// </summary>
        private readonly List<IMenu> _menus;

        /// <summary>
        /// The list of functions.
        /// </summary>
        private List<FunctionBase> _functions;

        /// <summary>
        /// The is enabled flag.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// The add function command.
        /// </summary>
        private DelegateCommand<object> _addFunctionCommand;

        /// <summary>
        /// The parent function view model.
        /// </summary>
        private FunctionsViewModel _vm;

        /// <summary>
        /// Supplies the classifier checked in the constructor and resolves image resources for
        /// ImageSource.
        /// </summary>
        private IOption _option;

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionTemplate" /> class.
        /// </summary>
        /// <param name="vm">The function's parent view model.</param>
        /// <param name="group">The representative group.</param>
        /// <param name="option">The option for devices.</param>
        internal FunctionTemplate(FunctionsViewModel vm, IGroup group, IOption option)
        {
            // The parent is stored first because the logic gate counting in Initialise, Release
            // and GetNextUnusedFunction goes through it.
            _vm = vm;
            _option = option;
            // This runs before any functions are created, so the parent sees a template whose
            // Functions is still null at this point.
            _vm.SelectedFunctionTemplate = this;

            // Decides whether SS0 and SS1 entries are built as Int or Ext variants in
            // CreateFunctions.
            IsInternallyConnectedSto = Products.IsOneOf(option.Classifier, 66038);
            DatabaseVersion = option.Classifier.Version.Value;
            // Must come before ExtractFunctionInformation, because Name reads Group.Name.
            this.Group = group;

            this.ExtractFunctionInformation();

            // Relies on Type, Count and IsInternallyConnectedSto, all set above.
            this.CreateFunctions();

            _menus = new List<IMenu>();
        }

        /// <summary>
        /// Gets the related group.
        /// </summary>
        public IGroup Group { get;  private set; }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is internal.
        /// </summary>
        /// <values><c>true</c> if this instance is internal; otherwise, <c>false</c>.</values>
        public bool IsInternallyConnectedSto { get; private set; }

        /// <summary>
        /// Gets the database version.
        /// </summary>
        /// <value>The database version.</value>
        public int DatabaseVersion { get; private set; }

        /// <summary>
        /// Gets the display order of the functions.
        /// </summary>
        /// <value>The display order of the functions.</value>
        public int Order { get; private set; }

        /// <summary>
        /// Gets the function name.
        /// </summary>
        public string Name
        {
            get { return Group.Name; }
        }

        /// <summary>
        /// Gets the function type.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Gets the function scope.
        /// </summary>
        public string Scope { get; private set; }

        /// <summary>
        /// Gets the image.
        /// </summary>
        public System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                // Pattern match fails when the group has no "Image" property or it is not a file
                // property, and the getter then returns null; otherwise the property value is
                // turned into a Uri and resolved through the option.
                if (Group.Property("Image") is IFileProperty image)
                {
                    var stream = _option.GetResource(new Uri(image.Value));
                    // A new bitmap is built on every get; nothing is cached here.
                    return ImageSourceImpl(stream);
                }

                return null;
            }
        }

        /// <summary>
        /// Turns a resource stream into a frozen bitmap, or returns null for a null stream.
        /// </summary>
        private static System.Windows.Media.ImageSource ImageSourceImpl(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            // The stream is disposed once the bitmap is built; OnLoad caching makes EndInit read
            // all the data first, so the bitmap does not need the stream afterwards.
            using (stream)
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = stream;
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();
                // Freezing makes the bitmap read-only so it can be used from threads other than
                // the one that created it.
                bitmap.Freeze();
                return bitmap;
            }
        }

        /// <summary>
        /// Gets the function caption
        /// </summary>
        public string Caption
        {
            get { return Group.Caption; }
        }

        /// <summary>
        /// Gets the function tooltip.
        /// </summary>
        public string ToolTip
        {
            get { return Group.ToolTip; }
        }

        /// <summary>
        /// Gets the function help.
        /// </summary>
        public string Help
        {
            get { return Group.Help; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                // Change notification is raised only when the value really changes, so setting the
                // same value twice does not refresh bindings.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
        }

        /// <summary>
        /// Gets the list of functions.
        /// </summary>
        public IEnumerable<FunctionBase> Functions
        {
            get
            {
                return _functions;
            }
        }

        /// <summary>
        /// Gets the add function command.
        /// </summary>
        public DelegateCommand<object> AddFunctionCommand
        {
            get
            {
                // Created lazily on first access, and the same command instance is returned on
                // every later access.
                if (_addFunctionCommand == null)
                {
                    _addFunctionCommand = new DelegateCommand<object>(DoAddFunction);
                }

                return _addFunctionCommand;
            }
        }

        /// <summary>
        /// Menus added here are read by the encoder and input/output/logical properties at the end
        /// of the class.
        /// </summary>
        internal void AddMenu(IMenu menu)
        {
            _menus.Add(menu);
        }

        /// <summary>
        /// Initialise the function template.
        /// </summary>
        internal void Initialise(SetupMainViewModel mainViewModel)
        {
            Logger.Debug("Initialising function template {0}", this.Name);
            // Starts disabled; RefreshAvailableFunctions is what turns the template on again.
            this.IsEnabled = false;
            foreach (var functionBase in _functions)
            {
                functionBase.Initialise(mainViewModel);
                // Only entries that are already in use count towards the shared limit. For
                // example, a template of three AND entries with two in use adds 2 to the parent's
                // LogicGateCount.
                if (functionBase.IsUsed)
                {
                    if (IsLogicGateFunction)
                    {
                        _vm.LogicGateCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Extract the function template parameters from the name.
        /// </summary>
        private void ExtractFunctionInformation()
        {
            // For example, "FUNCTION_AND_GLOBAL_4_8" splits into five parts, giving Type "AND",
            // Scope "GLOBAL", Order 4 and Count 8.
            string[] names = this.Name.Split('_');
            // Trace.Assert only checks the part count; the "FUNCTION" prefix is checked by the if
            // below.
            System.Diagnostics.Trace.Assert(names.Length == 5, "Expected function name in the form FUNCTION_type_scope_order_count, is " + this.Name);
            // When this fails, Type and Scope stay null and Count stays 0, so CreateFunctions
            // builds no entries.
            if (names.Length == 5 && names[0] == "FUNCTION")
            {
                this.Type = names[1];
                this.Scope = names[2];
                try
                {
                    this.Order = Int32.Parse(names[3]);
                    this.Count = Int32.Parse(names[4]);
                }
                catch (Exception e)
                {
                    Logger.Error("Expected function name in the form FUNCTION_type_scope_order_count, is " + this.Name + ". Exception " + e.Message);
                    // Both numbers are reset even if Order parsed before Count failed, so a partly
                    // valid name still gives an empty template.
                    this.Count = 0;
                    this.Order = 0;
                }
            }
            else
            {
                Logger.Error("Expected function name in the form FUNCTION_type_scope_order_count, is " + this.Name);
            }

            Logger.Trace("Parsed function template {0}: Type={1}, Scope={2}, Order={3}, Count={4}", this.Name, this.Type, this.Scope, this.Order, this.Count);
        }

        /// <summary>
        /// Create the functions.
        /// </summary>
        private void CreateFunctions()
        {
            // Entries get indices 1 to Count in order, so Count 0 gives an empty list.
            _functions = new List<FunctionBase>();
            for (int i = 1; i <= this.Count; ++i)
            {
                FunctionBase function = null;

                // All entries use the one Type parsed from the name, so a template never mixes
                // function kinds.
                switch (this.Type)
                {
                    case "SS0":
                        // SS0 and SS1 are the only types that have separate Int and Ext variants.
                        if (this.IsInternallyConnectedSto)
                        {
                            function = new FunctionSs0Int(this, i);
                        }
                        else
                        {
                            function = new FunctionSs0Ext(this, i);
                        }

                        break;
                    case "SS1":
                        if (this.IsInternallyConnectedSto)
                        {
                            function = new FunctionSs1Int(this, i);
                        }
                        else
                        {
                            function = new FunctionSs1Ext(this, i);
                        }

                        break;
                    case "SS2":
                        function = new FunctionSs2(this, i);
                        break;
                    case "SBC":
                        function = new FunctionSbc(this, i);
                        break;
                    case "SOS":
                        function = new FunctionSos(this, i);
                        break;
                    case "SDI":
                        function = new FunctionSdi(this, i);
                        break;
                    case "SLP":
                        function = new FunctionSlp(this, i);
                        break;
                    case "SLS":
                        function = new FunctionSls(this, i);
                        break;
                    case "SLA":
                        function = new FunctionSla(this, i);
                        break;
                    case "SSM":
                        function = new FunctionSsm(this, i);
                        break;
                    case "SDM":
                        function = new FunctionSdm(this, i);
                        break;
                    case "SES":
                        function = new FunctionSes(this, i);
                        break;
                    case "SGM":
                        function = new FunctionSgm(this, i);
                        break;
                    case "SGL":
                        function = new FunctionSgl(this, i);
                        break;
                    case "STHC3":
                        function = new FunctionSthc3(this, i);
                        break;
                    case "OR":
                        function = new FunctionOr(this, i);
                        break;
                    case "NOR":
                        function = new FunctionNor(this, i);
                        break;
                    case "XOR":
                        function = new FunctionXor(this, i);
                        break;
                    case "XNOR":
                        function = new FunctionXnor(this, i);
                        break;
                    case "AND":
                        function = new FunctionAnd(this, i);
                        break;
                    case "NAND":
                        function = new FunctionNand(this, i);
                        break;
                    case "AND8":
                        function = new FunctionAnd8(this, i);
                        break;
                    case "SEQV":
                        function = new FunctionSeqv(this, i);
                        break;
                    case "SNEQV":
                        function = new FunctionSneqv(this, i);
                        break;
                    case "TRUE":
                        function = new FunctionStis(this, i);
                        break;
                    case "FALSE":
                        function = new FunctionSfis(this, i);
                        break;
                    case "INTEGER":
                        function = new FunctionScis(this, i);
                        break;
                    default:
                        // An unknown type logs this warning on every pass of the loop, and no
                        // entries are added.
                        Logger.Warn("Expected known function type, found " + this.Type);
                        break;
                }

                if (function != null)
                {
                    Logger.Trace("Adding function {0} to function template {1}", function.Name, this.Name);
                    _functions.Add(function);
                }
            }

            Logger.Debug("Added {0} function(s) to function template {1}", _functions.Count, this.Name);
        }

        /// <summary>
        /// Performs the Add Function command.
        /// </summary>
        /// <param name='context'>The command context.</param>
        internal void DoAddFunction(object context)
        {
            // Uses the view model passed as the command parameter, not the stored parent; any
            // other parameter does nothing.
            FunctionsViewModel viewModel = context as FunctionsViewModel;
            if (viewModel != null)
            {
                // The template is selected first because AddSelectedFunctionToFunctions works on
                // the parent's selected template.
                viewModel.SelectedFunctionTemplate = this;
                viewModel.AddSelectedFunctionToFunctions();
            }
        }

        /// <summary>
        /// Release a function.
        /// </summary>
        /// <param name="released">The function being released.</param>
        /// <param name="parent">The parent view-model.</param>
        internal void Release(FunctionBase released, FunctionsViewModel parent)
        {
            // The entry releases itself first, then the shared logic gate counter is decremented,
            // and only then is it removed from the parent's list.
            released.Release();
            if (IsLogicGateFunction)
            {
                _vm.LogicGateCount--;
            }

            parent.RemoveSelectedFunctionFromFunctions(released);
        }

        /// <summary>
        /// Gets the next unused function.
        /// </summary>
        /// <returns>A viewModel.</returns>
        internal FunctionBase GetNextUnusedFunction()
        {
            FunctionBase result = null;

            // The limit applies only to logic gate templates and only when the parent has a
            // maximum. For example, with a maximum of 4 and a count of 4, this is true and null is
            // returned.
            var logicGateCountExceeded = IsLogicGateFunction
                && _vm.MaximumLogicGateCount.HasValue
                && _vm.LogicGateCount >= _vm.MaximumLogicGateCount;
            
            if (logicGateCountExceeded)
            {
                return null;
            }

            // The shared counter is incremented here, before the search for a free entry.
            if (IsLogicGateFunction)
            {
                _vm.LogicGateCount++;
            }

            // Returns the first unused entry in list order, so the one with the lowest index; null
            // if all are used.
            foreach (var function in _functions)
            {
                if (!function.IsUsed)
                {
                    result = function;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Update IsEnabled.
        /// </summary>
        internal void RefreshAvailableFunctions()
        {
            bool found = false;

            foreach (var function in _functions)
            {
                if (!function.IsUsed)
                {
                    found = true;
                    break;
                }
            }

            if (IsLogicGateFunction)
            {
                if (_vm.MaximumLogicGateCount.HasValue && _vm.LogicGateCount >= _vm.MaximumLogicGateCount)
                {
                    found = false;
                }
            }

            this.IsEnabled = found;
        }

        /// <summary>
        /// True when any group in the added menus is named "FB_PS"; with no menus added it is
        /// false.
        /// </summary>
        internal bool RequiresPositionEncoder
        {
            get
            {
                return _menus.SelectMany(m => m.Groups).ToArray().Any(g => g.Name == "FB_PS");
            }
        }

        /// <summary>
        /// True when any group in the added menus is named "FB_SS" or "FB_AS".
        /// </summary>
        internal bool RequiresMotionEncoder
        {
            get
            {
                return _menus.SelectMany(m => m.Groups).ToArray().Any(g => g.Name == "FB_SS" || g.Name == "FB_AS");
            }
        }

        /// <summary>
        /// The three properties below split templates by the groups "FB_MU_0" and "FB_MU_1": only
        /// the first gives input, both give output, only the second gives logical, and neither
        /// gives none of the three.
        /// </summary>
        internal bool IsInputFunction
        {
            get
            {
                var groups = this._menus.SelectMany(m => m.Groups).ToArray();

                var hasInput = groups.Any(g => g.Name == "FB_MU_0");
                var hasOutput = groups.Any(g => g.Name == "FB_MU_1");

                return hasInput && !hasOutput;
            }
        }

        internal bool IsOutputFunction
        {
            get
            {
                var groups = this._menus.SelectMany(m => m.Groups).ToArray();

                var hasInput = groups.Any(g => g.Name == "FB_MU_0");
                var hasOutput = groups.Any(g => g.Name == "FB_MU_1");

                return hasInput && hasOutput;
            }
        }

        internal bool IsLogicalFunction
        {
            get
            {
                var groups = this._menus.SelectMany(m => m.Groups).ToArray();

                var hasInput = groups.Any(g => g.Name == "FB_MU_0");
                var hasOutput = groups.Any(g => g.Name == "FB_MU_1");

                return !hasInput && hasOutput;
            }
        }

        /// <summary>
        /// The first entry stands for the whole template, because CreateFunctions builds every
        /// entry from the same Type. An empty list (Count 0, an unknown type, or before
        /// CreateFunctions has run) gives false, so such templates are never counted.
        /// </summary>
        internal bool IsLogicGateFunction
        {
            get
            {
                bool result = false;
                if (_functions != null && _functions.Count > 0)
                {
                    var function = _functions[0];
                    result = function is FunctionAnd || function is FunctionNand || function is FunctionOr
                             || function is FunctionNor || function is FunctionXor || function is FunctionXnor
                             || function is FunctionAnd8;
                }

                return result;
            }
        }

        /// <summary>
        /// Passes the change on to the parent, or does nothing when there is no parent.
        /// </summary>
        internal void RaiseFunctionsChangedEvent()
        {
            if (_vm != null)
            {
                _vm.RaiseFunctionChangedEvent();
            }
        }

        internal FunctionsViewModel ViewModel
        {
            get { return _vm; }
        }
    }
}
