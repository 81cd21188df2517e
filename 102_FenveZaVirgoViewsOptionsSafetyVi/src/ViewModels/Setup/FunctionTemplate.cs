/*
 * Builds the view models for one kind of safety function from a device parameter group whose name
 * encodes type, scope, order and count, and tracks which of those functions are in use. The
 * constructor makes itself the parent FunctionsViewModel's selected template, parses the group
 * name and creates Count function objects of the class matching the type. Initialise, called later
 * with the setup main view model, disables the template and adds each used logic gate to the
 * parent's shared LogicGateCount. GetNextUnusedFunction, Release and RefreshAvailableFunctions
 * keep that shared counter within MaximumLogicGateCount. Menus added through AddMenu decide the
 * encoder and input/output classification properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using Debug = System.Diagnostics.Debug;
using NLog;
using Trace = System.Diagnostics.Trace;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    public class FunctionTemplate : ViewModelBase
    {        
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Menus registered through AddMenu; the Requires… and Is…Function properties search the
        /// groups of all of them.
        /// </summary>
        private readonly List<IMenu> _menus;
        private List<FunctionBase> _functions;
        private bool _isEnabled;

        private DelegateCommand<Object> _addFunctionCommand;
        private readonly FunctionsViewModel _vm;

        /// <summary>
        /// ExtractFunctionInformation must run before CreateFunctions, because it sets the Type and
        /// Count that CreateFunctions reads.
        /// </summary>
        internal FunctionTemplate(FunctionsViewModel vm, IGroup group, IOption option) 
        {
            _vm = vm;
            _vm.SelectedFunctionTemplate = this;
            // Set before CreateFunctions, where it picks the internal or external SS0 and SS1
            // classes.
            this.IsInternallyConnectedSto = Products.IsOneOf(option.Classifier, 66038);
            this.DatabaseVersion = option.Classifier.Version.Value;
            this.Group = group;
            ExtractFunctionInformation();
            CreateFunctions();
            _menus = new List<IMenu>();
        }

        public IGroup Group { get; private set; }

        /// <summary>
        /// Number of function instances, taken from the last part of the group name; it is zero
        /// when parsing fails, and then no functions are created.
        /// </summary>
        public int Count { get; private set; }
        
        public bool IsInternallyConnectedSto { get; private set; }

        public int DatabaseVersion { get; private set; }

        public int Order { get; private set; }

        public String Name
        {
            get { return Group.Name; }
        }

        public String Type { get; private set; }

        public String Scope { get; private set; }

        public String ImagePath
        {
            get
            {
                // Returns an empty string when the group has no "Image" property or that property
                // is not a file property.
                var path = Group.Property("Image") as FenveZa.Properties.IFileProperty;
                return (path != null ? path.Value : String.Empty); 
            }
        }

        public String Caption
        {
            get { return Group.Caption; }
        }

        public String ToolTip
        {
            get { return Group.ToolTip; }
        }

        public String Help
        {
            get { return Group.Help; }
        }

        public Boolean IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                // Change notification is raised only on a real change, so setting the same value
                // twice does not refresh bindings.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged( () => IsEnabled);
                }
            }
        }

        public IEnumerable<FunctionBase> Functions
        {
            get
            {
                return _functions;
            }
        }

        public DelegateCommand<Object> AddFunctionCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                if (_addFunctionCommand == null)
                {
                    _addFunctionCommand = new DelegateCommand<Object>(DoAddFunction);
                }

                return _addFunctionCommand;
            }           
        } 

        internal void AddMenu(IMenu menu)
        {
            this._menus.Add(menu);
        }

        internal void Initialise(SetupMainViewModel mainViewModel)
        {
            Logger.Debug("Initialising function template {0}", Name);
            // Starts disabled; RefreshAvailableFunctions later recomputes the state from the used
            // functions and the logic gate limit.
            IsEnabled = false;
            foreach (var function in _functions)
            {
                function.Initialise(mainViewModel);
                // Each used function of a logic gate template adds one to the parent's shared
                // counter, e.g. two used AND functions raise it by two.
                if (function.IsUsed && IsLogicGateFunction)
                {
                    _vm.LogicGateCount++;
                }
            }
        }

        private void ExtractFunctionInformation()
        {
            // For example, "FUNCTION_SS1_A_3_2" splits into five parts, giving Type "SS1", Scope
            // "A", Order 3 and Count 2.
            var s = this.Name.Split('_');
            // The assertion only reports a wrong shape; the check below handles it.
            Trace.Assert(s.Length == 5, "Expected function name in the form FUNCTION_type_scope_order_count, is " + this.Name);
            if(s.Length == 5 && s[0] == "FUNCTION")
            {
                this.Type = s[1];
                this.Scope = s[2];

                // int.Parse throws on text that is not a number or is out of range. If either part
                // fails, both Order and Count are reset to zero, even when Order parsed.
                try
                {
                    this.Order = int.Parse(s[3]);
                    this.Count = int.Parse(s[4]);
                }
                catch (Exception e)
                {
                    Logger.Error("Expected function name in the form FUNCTION_type_scope_order_count, is " + this.Name + ". Exception " + e.Message);
                    Order = 0;
                    Count = 0;
                }
                    
            }
            else
            {
                // Type and Scope stay null and Count stays zero here, so CreateFunctions adds
                // nothing.
                Logger.Error("Expected function name in the form FUNCTION_type_scope_order_count, is " + this.Name);
            }

            Logger.Trace("Parsed function template {0}: Type={1}, Scope={2}, Order={3}, Count={4}", Name, Type, Scope, Order, Count);
        }

        private void CreateFunctions()
        {
            _functions = new List<FunctionBase>();
            // Instance numbers run from 1 to Count, e.g. Count 3 with type "SBC" gives FunctionSbc
            // 1, 2 and 3.
            for (var i = 1; i <= this.Count; i++)
            {
                FunctionBase function = null;

                switch (this.Type)
                {
                    case "SS0":
                        if(this.IsInternallyConnectedSto)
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

                    // Logic gate functions.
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

                    // An unknown type logs one warning per loop pass and adds no function.
                    default:
                        Logger.Warn("Expected known function type, found " + this.Type);
                        break;

                }

                // Only known types reach the list, so it may hold fewer than Count entries.
                if (function != null)
                {
                    Logger.Trace("Adding function {0} to function template {1}", function.Name, Name);
                    _functions.Add(function);
                }
            }
            Logger.Debug("Added {0} function(s) to function template {1}", _functions.Count, Name);
        }

        /// <summary>
        /// Receives the command parameter; anything other than a FunctionsViewModel is ignored.
        /// </summary>
        internal void DoAddFunction(Object context)
        {
            var vm = context as FunctionsViewModel;

            if (vm != null)
            {
                // This template is selected first because AddSelectedFunctionToFunctions works on
                // the selected template.
                vm.SelectedFunctionTemplate = this;
                vm.AddSelectedFunctionToFunctions(); 
            }         
        }

        /// <summary>
        /// The function is released and the counter lowered before the parent removes it from its
        /// list. The counter is kept on the constructor's view model, not on the parent passed in.
        /// </summary>
        internal void Release(FunctionBase released, FunctionsViewModel parent)
        {
            released.Release();

            if (IsLogicGateFunction)
            {
                _vm.LogicGateCount--;
            }

            parent.RemoveSelectedFunctionFromFunctions(released);
        }

        /// <summary>
        /// Returns the first function not in use, or null when all are used or the logic gate limit
        /// is reached.
        /// </summary>
        internal FunctionBase GetNextUnusedFunction()
        {
            FunctionBase result = null;
            if (IsLogicGateFunction)
            {
                // A null MaximumLogicGateCount means no limit. For example, with a maximum of 4
                // and a count of 4, null is returned and the counter is left as it is.
                if (_vm.MaximumLogicGateCount !=null && (_vm.LogicGateCount >= _vm.MaximumLogicGateCount))
                {
                    return null;
                }
                else
                {
                    // The counter is raised here, before the search below.
                    _vm.LogicGateCount++;
                }
            }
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
        /// Enables the template when at least one function is unused, unless it is a logic gate
        /// template that has reached the shared limit.
        /// </summary>
        internal void RefreshAvailableFunctions()
        {
            var enabled = false;

            foreach (var function in _functions)
            {
                if (!function.IsUsed)
                {
                    enabled = true;
                    break;
                }
            }

            if (IsLogicGateFunction && (_vm.MaximumLogicGateCount != null &&  _vm.LogicGateCount >= _vm.MaximumLogicGateCount))
            {
                enabled = false;
            }

            IsEnabled = enabled;
        }

        internal bool RequiresPositionEncoder
        {
            get
            {
                // True when any group of the registered menus is named "FB_PS"; false when no
                // menus have been added.
                return _menus.SelectMany(m => m.Groups).ToArray().Any(g => g.Name == "FB_PS");
            }
        }

        internal bool RequiresMotionEncoder
        {
            get
            {
                // True when any registered menu has a group named "FB_SS" or "FB_AS".
                return _menus.SelectMany(m => m.Groups).ToArray().Any(g => g.Name == "FB_SS" || g.Name == "FB_AS");
            }
        }

        internal bool IsInputFunction
        {
            get
            {
                var groups = _menus.SelectMany(m => m.Groups).ToArray();

                // Input means "FB_MU_0" is present and "FB_MU_1" absent.
                return groups.Any(g => g.Name == "FB_MU_0") && !groups.Any(g => g.Name == "FB_MU_1");
            }
        }

        internal bool IsOutputFunction
        {
            get
            {
                var groups = _menus.SelectMany(m => m.Groups).ToArray();

                // Output means both "FB_MU_0" and "FB_MU_1" are present.
                return groups.Any(g => g.Name == "FB_MU_0") && groups.Any(g => g.Name == "FB_MU_1");
            }
        }

        internal bool IsLogicalFunction
        {
            get
            {
                var groups = _menus.SelectMany(m => m.Groups).ToArray();

                // Logical means only "FB_MU_1" is present; with neither group present, all three
                // classifications are false.
                return !groups.Any(g => g.Name == "FB_MU_0") && groups.Any(g => g.Name == "FB_MU_1");
            }
        }

        /// <summary>
        /// Decided from the first function alone, since all functions of a template share one type.
        /// An empty list gives false. SEQV, SNEQV, TRUE, FALSE and INTEGER functions are not
        /// counted as logic gates.
        /// </summary>
        internal bool IsLogicGateFunction
        {
            get
            {
                var result = false;
                if (_functions != null && _functions.Count > 0)
                {
                    var function = _functions[0];

                    result = function is FunctionAnd || function is FunctionNand || function is FunctionOr || function is FunctionNor || function is FunctionXor || function is FunctionXnor || function is FunctionAnd8;
                }

                return result;
            }
        }

        internal void RaiseFunctionsChangedEvent()
        {
            // Forwards the change to the parent view model so it can notify its listeners.
            if (_vm != null)
            {
                _vm.RaiseFunctionChangedEvent();
            }
        }

        /// <summary>
        /// The view model given to the constructor, which holds the shared logic gate counter.
        /// </summary>
        internal FunctionsViewModel ViewModel
        {
            get { return _vm; }
        }
    }
}
