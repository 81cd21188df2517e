/*
 * Builds the safety function templates for the setup view and splits their functions into used and
 * unused sets. CreateFunctionTemplates walks every menu group of the view device whose name starts
 * with "FUNCTION_". It merges menus that share a group name into one FunctionTemplate and keeps
 * the list ordered by template Order. GetActiveFunctions and GetReleasedFunctions then split the
 * templates' functions by IsUsed. Each of them makes its result collection the Parent of the
 * functions it collects.
 */
using NLog;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Functions
{
    internal class FunctionFactory
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Parent FunctionsViewModel.
        /// </summary>
        private FunctionsViewModel _vm;

        internal FunctionFactory(FunctionsViewModel vm)
        {
            _vm = vm;
        }

        internal void CreateFunctionTemplates(
            ObservableCollection<FunctionTemplate> functionTemplates,
            SetupMainViewModel mainViewModel)
        {
            Logger.Info("Creating function templates");
            // Clearing first makes each call a full rebuild; with a null ViewDevice the collection
            // ends up empty.
            functionTemplates.Clear();

            IDevice safetyModuleDevice = mainViewModel.ViewDevice;

            if (safetyModuleDevice != null)
            {
                foreach (IMenu menu in safetyModuleDevice.Menus)
                {
                    foreach (IGroup group in menu.Groups)
                    {
                        if (group.Name.StartsWith("FUNCTION_"))
                        {
                            bool templateFound = false;
                            // A group name seen before adds this menu to the existing template, so
                            // one function template can collect several menus that carry the same
                            // group.
                            foreach (FunctionTemplate template in functionTemplates)
                            {
                                if (template.Name == group.Name)
                                {
                                    // Check if the group is already added to the template
                                    templateFound = true;
                                    Logger.Trace(
                                        "Adding menu {0} ({1}) to function template {2}",
                                        menu.Identifier,
                                        menu.Name,
                                        template.Name);
                                    template.AddMenu(menu);
                                    break;
                                }
                            }

                            if (templateFound == false)
                            {
                                // Create new template
                                Logger.Debug("Creating function template {0}", group.Name);
                                // The as cast yields null when the device is not an IOption, and
                                // that null is passed to the template.
                                FunctionTemplate template = new FunctionTemplate(_vm, group, safetyModuleDevice as IOption);
                                Logger.Trace(
                                    "Adding menu {0} ({1}) to function template {2}",
                                    menu.Identifier,
                                    menu.Name,
                                    template.Name);
                                template.AddMenu(menu);

                                // Inserts before the first template with a strictly larger Order,
                                // keeping the list sorted; with orders 1, 3, 3 a new order 3 goes
                                // after both 3s and a new order 2 goes at index 1, so ties stay in
                                // discovery order.
                                bool inserted = false;
                                int index = 0;

                                foreach (FunctionTemplate existingTemplate in functionTemplates)
                                {
                                    if (template.Order < existingTemplate.Order)
                                    {
                                        functionTemplates.Insert(index, template);
                                        inserted = true;
                                        break;
                                    }

                                    ++index;
                                }

                                if (!inserted)
                                {
                                    functionTemplates.Add(template);
                                }
                            }
                        }
                    }
                }
            }

            Logger.Info("Created {0} function template(s)", functionTemplates.Count);
        }

        /// <summary>
        /// Refills the caller's collection in template order, then in function order within each
        /// template.
        /// </summary>
        internal void GetActiveFunctions(
            ObservableCollection<FunctionBase> activeFunctions,
            IEnumerable<FunctionTemplate> functionTemplates)
        {
            Logger.Info("Finding active functions");
            activeFunctions.Clear();

            foreach (FunctionTemplate template in functionTemplates)
            {
                foreach (FunctionBase function in template.Functions)
                {
                    if (function.IsUsed)
                    {
                        Logger.Debug("Found active function {0}", function.Name);
                        activeFunctions.Add(function);
                        // Parent is overwritten, so a function points at whichever collection
                        // collected it most recently; after IsUsed changes, the next call
                        // reparents it.
                        function.Parent = activeFunctions;
                    }
                }
            }

            Logger.Info("Found {0} active function(s)", activeFunctions.Count);
        }

        /// <summary>
        /// Unlike GetActiveFunctions, this returns a new collection on each call, and only
        /// functions with IsUsed false get it as Parent.
        /// </summary>
        internal IEnumerable<FunctionBase> GetReleasedFunctions(
            IEnumerable<FunctionTemplate> functionTemplates)
        {
            Logger.Info("Finding released functions");
            ObservableCollection<FunctionBase> releasedFunctions = new ObservableCollection<FunctionBase>();

            foreach (FunctionTemplate template in functionTemplates)
            {
                foreach (FunctionBase function in template.Functions)
                {
                    if (!function.IsUsed)
                    {
                        Logger.Debug("Found released function {0}", function.Name);
                        releasedFunctions.Add(function);
                        function.Parent = releasedFunctions;
                    }
                }
            }

            Logger.Info("Found {0} released function(s)", releasedFunctions.Count);
            return releasedFunctions;
        }
    }
}
