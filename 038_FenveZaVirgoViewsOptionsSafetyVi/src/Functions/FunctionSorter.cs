/*
 * Orders the active functions by the run order stored in the Msfrunorder1 to Msfrunorder100 safety
 * parameters, the parameters that ValidateAndUpdateFunctionExecutionTable in FunctionNetwork fills
 * with instance codes. GetRunOrders reads them into an array of instance codes, and FindRunOrder
 * maps each function to the index of its first matching code. Sort orders the functions by that
 * index. If any parameter it reads is missing, Sort returns null instead of a partial order.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Functions
{
    internal class FunctionSorter
    {
        private const int MaxRunOrderParameterNumber = 100;
        private const int FirstSortOrder = -1;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly SetupMainViewModel _setupMainViewModel;

        public FunctionSorter(SetupMainViewModel setupMainViewModel)
        {
            _setupMainViewModel = setupMainViewModel;
        }

        public IEnumerable<FunctionBase> Sort()
        {
            var functions = _setupMainViewModel.FunctionsSetup.ActiveFunctions;
            var runOrders = GetRunOrders();
            if (runOrders != null)
            {
                var sortedFunctions = functions.OrderBy(f => FindRunOrder(runOrders, f)).ToArray();
                var functionNames = string.Join(", ", sortedFunctions.Select(f => f.Name));
                Logger.Debug("Sorted functions: {0}", functionNames);
                return sortedFunctions;
            }

            Logger.Warn("Failed to sort functions");
            return null;
        }

        /// <summary>
        /// Reads parameters from number 1 upward and stops at the first value that is zero or
        /// negative, at the first missing parameter, or after number 100; the stopping value is not
        /// added, so values 7, 3, 0 give [7, 3]. A missing parameter also leaves runOrder at 0,
        /// which ends the loop, and the method then returns null.
        /// </summary>
        private int[] GetRunOrders()
        {
            var runOrders = new List<int>();
            var parameterNr = 1;
            int runOrder;
            bool allParametersFound = true;

            do
            {
                runOrder = 0;
                string name = $"Msfrunorder{parameterNr}";
                var msfRunOrderParam = _setupMainViewModel.ParameterFactory.GenerateSafetyParameter(name, null);
                if (msfRunOrderParam == null)
                {
                    Logger.Error("Missing parameter " + name);
                    allParametersFound = false;
                }
                else
                {
                    runOrder = msfRunOrderParam.Value.AsInt;
                }

                if (runOrder > 0)
                {
                    runOrders.Add(runOrder);
                }

                ++parameterNr;
            } while (runOrder > 0 && parameterNr <= MaxRunOrderParameterNumber && allParametersFound);

            if (allParametersFound)
            {
                var runOrderString = string.Join(", ", runOrders);
                Logger.Debug("Found run orders: {0}", runOrderString);
                return runOrders.ToArray();
            }

            Logger.Warn("Failed to find run orders");
            return null;
        }

        /// <summary>
        /// Returns the index of the first run-order entry that equals any of the function's
        /// instance codes: with run orders [7, 3, 12] a function with code 3 gets 1. Functions
        /// without instance codes sort first at -1, except STO, which gets runOrders.Length and so
        /// sorts after all matched functions. A function whose codes match no entry gets 0, the
        /// same key as the first entry. OrderBy is stable, so equal keys keep their ActiveFunctions
        /// order.
        /// </summary>
        private int FindRunOrder(int[] runOrders, FunctionBase function)
        {
            int? result = null;

            var functionInstanceCodes = function.GetInstanceCodes().ToArray();
            if (functionInstanceCodes.Any())
            {
                var codesString = string.Join(", ", functionInstanceCodes);
                Logger.Trace("Function " + function.Name + " has instance code(s) " + codesString + ".");

                for (int i = 0; i < runOrders.Length; i++)
                {
                    var runOrder = runOrders[i];
                    if (functionInstanceCodes.Contains(runOrder))
                    {
                        result = i;
                        break;
                    }
                }
            }
            else
            {
               Logger.Trace("Function " + function.Name + " has no instance codes.");
                // handle the special function STO which is always included
                if (function.Name == "STO")
                {
                    result = runOrders.Length;
                }
                else
                {
                    result = FirstSortOrder;
                }
            }

            if (result != null)
            {
                Logger.Trace($"Function {function.Name} has sort order {result}.");
                return (int)result;
            }

            Logger.Warn("MSF run order does not contain active function " + function.Name + ".");
            return 0;
        }
    }
}
