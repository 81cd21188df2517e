using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Functions
{
    /// <summary>
    /// Checks that the active functions form no loop, using Kahn-style topological removal that
    /// starts from the functions with no followers. It can also write the resulting run order into
    /// the Msfrunorder1..100 parameters.
    /// </summary>
    internal class FunctionNetwork
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly SetupMainViewModel _mainViewModel;

        public FunctionNetwork(SetupMainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
        }

        public ValidationCode Validate()
        {
            return ValidateAndUpdateFunctionExecutionTable(false);
        }

        public ValidationCode ValidateAndUpdateFunctionExecutionTable(bool buildFunctionExecutionTable = true)
        {
            ValidationCode result = ValidationCode.Success;

            // Holds the number of followers not yet removed for each function; a function is
            // queued only when that number reaches zero.
            Dictionary<FunctionBase, int> followerCounts = new Dictionary<FunctionBase, int>();
            Queue<FunctionBase> functionNoteToProcess = new Queue<FunctionBase>();
            Queue<FunctionBase> functionQueueProcessed = new Queue<FunctionBase>();
            int msfCount = 0;
            int processedCount = 0;

            if (buildFunctionExecutionTable)
            {
                // Resets the table to its defaults first, so that entries from an earlier, longer
                // run order do not remain after fewer are written.
                DefaultFunctionExecutionTable();
            }

            //See which functions have no outgoing links. Such functions could be entry
            //points into a valid diagram, therefore they are the start-points with respect to running
            //the network analysis algorithm.
            foreach (FunctionBase function in _mainViewModel.FunctionsSetup.ActiveFunctions)
            {
                int functionFollowerCount = function.FollowersCount;
                followerCounts.Add(function, functionFollowerCount);
                if (functionFollowerCount == 0)
                {
                    functionNoteToProcess.Enqueue(function);
                }

                ++msfCount;
            }

            if (msfCount == 0)
            {
                result = ValidationCode.Success;
            }
            else
            {
                while (functionNoteToProcess.Count > 0)
                {
                    //"Process" the current function node by virtually removing it
                    FunctionBase functionNodeToRemove = functionNoteToProcess.Dequeue();
                    // Functions are dequeued sinks-first; they are reversed later so that
                    // predecessors run before their followers.
                    functionQueueProcessed.Enqueue(functionNodeToRemove);

                    //Examine all direct predecessors of the current function and decrease their 
                    //outgoing link count. If any of them has zero outgoing links afterwards they are
                    //also processed, i.e. inserted into the process queue.
                    //Processing a function N times clears all of its N incoming links.
                    foreach (var predFunction in functionNodeToRemove.GetPredecessors(_mainViewModel))
                    {
                        // Predecessors that are not active are ignored, because they take no part
                        // in the count.
                        if (followerCounts.ContainsKey(predFunction))
                        {
                            int predecessorFollowerCount = followerCounts[predFunction];
                            if (predecessorFollowerCount > 0)
                            {
                                --predecessorFollowerCount;
                                if (predecessorFollowerCount == 0)
                                {
                                    functionNoteToProcess.Enqueue(predFunction);
                                }
                                followerCounts[predFunction] = predecessorFollowerCount;
                            }
                        }
                    }

                    ++processedCount;

                    //It should never happen that processedCount gets higher than msfCount.
                    //It that would happen, the validation algorithm contains an error.
                    if (processedCount > msfCount)
                    {
                        break;
                    }
                }

                //If the network of functions is valid, the amount of processed functions should equal 
                //the amount of active ones.
                //If not, there exist circular connections between functions in the result diagram - bad.
                if (processedCount == msfCount)
                {
                    //user wants to buil function execution table and it is requested
                    if (buildFunctionExecutionTable && result == ValidationCode.Success)
                    {
                        int sortIndex = 1;
                        // One slot is used per instance code, not per function, so the limit of
                        // 100 counts instance codes. For example, 60 functions with two codes each
                        // would fail.
                        foreach (FunctionBase sortedFunction in functionQueueProcessed.Reverse())
                        {
                            foreach (int instanceCode in sortedFunction.GetInstanceCodes())
                            {
                                if(sortIndex <= 100)
                                {
                                    string name = $"Msfrunorder{sortIndex}";
                                    ISafetyParameter parameter = _mainViewModel.ParameterFactory.GenerateSafetyParameter(name, null);
                                    if (parameter != null)
                                    {
                                        parameter.Value = instanceCode;
                                    }
                                    else
                                    {
                                        Logger.Error("Missing parameter " + name);
                                    }

                                    ++sortIndex;
                                }
                                else
                                {
                                    result = ValidationCode.MaxFunctionCountFailed;
                                    break;
                                }
                            }

                            if (result != ValidationCode.Success)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (msfCount > 100)
                        {
                            result = ValidationCode.MaxFunctionCountFailed;
                        }
                    }
                }
                else
                {
                    result = ValidationCode.CyclicCheckFailed;
                }
            }

            //if user wants to build function execution table, but validation did not succeeed,
            //default values for paremters must be set
            if (buildFunctionExecutionTable && result != ValidationCode.Success)
            {
                // On failure, partly written run-order slots are reset again so that no half-valid
                // order remains.
                DefaultFunctionExecutionTable();
            }

            return result;
        }

        private void DefaultFunctionExecutionTable()
        {
            IMenu menu = _mainViewModel.ViewDevice.Menu("FunctionExecutionTable");

            if(menu != null)
            {
                foreach (IParameter parameter in menu.Parameters)
                {
                    ISafetyParameter safeParameter = _mainViewModel.ParameterFactory.GenerateSafetyParameter(parameter.Name, null);
                    // Only writable parameters that have a default and differ from it are written,
                    // which avoids needless parameter writes.
                    if (safeParameter != null && 
                        safeParameter.NoDefault == false && 
                        safeParameter.Value != safeParameter.Default &&
                        safeParameter.Writeable == true)
                    {
                        safeParameter.Value = safeParameter.Default;    
                    }
                }
            }
            else
            {
                Logger.Error("Missing menu FunctionExecutionTable");
            }
        }
    }
}
