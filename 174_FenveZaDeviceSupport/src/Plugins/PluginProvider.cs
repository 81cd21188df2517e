/*
 * Holds plugin extensions discovered through System.Composition and answers name-based queries for
 * device and classifier methods, properties and variables. Build fills the five ImportMany
 * collections from the shared container and then sets a flag. Every public query checks that flag
 * and returns a default while it is unset. Each lookup prefers a product-specific extension whose
 * product list matches, then a family-wide one. Exceptions thrown by an extension are logged and
 * turned into the same defaults.
 */
using FenveZa.Devices;
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using System.Reflection;
using NLog;

// ReSharper disable UnusedMember.Local, UnusedMember.Global, ClassNeverInstantiated.Local 

namespace FenveZa.DeviceSupport.Plugins
{
    internal class PluginProvider
    {
        /// <summary>
        /// True only after the latest Build satisfied all imports; while false, queries return
        /// defaults without consulting any extension.
        /// </summary>
        private bool _isBuilt;
        private readonly Logger _log;

        public PluginProvider()
        {
            _log = LogManager.GetCurrentClassLogger();
            // The collections start empty so that a lookup without the _isBuilt check, such as the
            // internal GetExtensionMethod, finds nothing rather than failing on null before Build.
            ClassifierMethodExtensions =
                new List<Lazy<IClassifierMethodExtension, ClassifierMethodMetadataAttributes>>();
            ClassifierVariableExtensions =
                new List<Lazy<IClassifierVariableExtension, ClassifierVariableMetadataAttributes>>();
            DeviceMethodExtensions = new List<Lazy<IDeviceMethodExtension, DeviceMethodMetadataAttributes>>();
            DevicePropertyExtensions = new List<Lazy<IDevicePropertyExtension, DevicePropertyMetadataAttributes>>();
            DeviceVariableExtensions = new List<Lazy<IDeviceVariableExtension, DeviceVariableMetadataAttributes>>();
        }

        /// <summary>
        /// Filled by SatisfyImports through the private setter. Each Lazy exposes metadata that
        /// lookups filter on before any extension instance is created.
        /// </summary>
        [ImportMany]
        public IEnumerable<Lazy<IClassifierMethodExtension, ClassifierMethodMetadataAttributes>>
            ClassifierMethodExtensions { get; private set; }

        [ImportMany]
        public IEnumerable<Lazy<IClassifierVariableExtension, ClassifierVariableMetadataAttributes>>
            ClassifierVariableExtensions { get; private set; }

        [ImportMany]
        public IEnumerable<Lazy<IDeviceMethodExtension, DeviceMethodMetadataAttributes>> DeviceMethodExtensions
        {
            get;
            private set;
        }

        [ImportMany]
        public IEnumerable<Lazy<IDevicePropertyExtension, DevicePropertyMetadataAttributes>> DevicePropertyExtensions
        {
            get;
            private set;
        }

        [ImportMany]
        public IEnumerable<Lazy<IDeviceVariableExtension, DeviceVariableMetadataAttributes>> DeviceVariableExtensions
        {
            get; private
                set;
        }

        /// <summary>
        /// First pass: an extension marked product-specific whose product list includes the
        /// classifier. Within a pass the first match in import order wins, so later extensions with
        /// the same name and product are never reached.
        /// </summary>
        private IClassifierMethodExtension GetExtensionMethod(string name, IClassifier classifier)
        {
            Lazy<IClassifierMethodExtension, ClassifierMethodMetadataAttributes> extension =
                ClassifierMethodExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                               e.Metadata.IsProductSpecific &&
                                                               Products.IsOneOf(classifier, e.Metadata.Products));
            // Reading Value creates the extension on first use, and later reads return that same
            // instance.
            if (extension != null)
            {
                return extension.Value;
            }

            // Fallback pass: only extensions not marked product-specific, matched by family. A
            // product-specific extension for some other product is never used as a family default.
            extension = ClassifierMethodExtensions.FirstOrDefault(e =>
                (e.Metadata.Name == name) && !e.Metadata.IsProductSpecific &&
                Products.IsFamily(classifier, e.Metadata.Family));
            if (extension != null)
            {
                return extension.Value;
            }

            return null;
        }

        /// <summary>
        /// Unlike the private lookups this one is internal and skips the _isBuilt check.
        /// device.Classifier is read for each candidate whose name and specificity match.
        /// </summary>
        internal IDeviceMethodExtension GetExtensionMethod(string name, IDevice device)
        {
            Lazy<IDeviceMethodExtension, DeviceMethodMetadataAttributes> extension =
                DeviceMethodExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                           e.Metadata.IsProductSpecific &&
                                                           Products.IsOneOf(device.Classifier, e.Metadata.Products));
            if (extension != null)
            {
                return extension.Value;
            }

            extension = DeviceMethodExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                           !e.Metadata.IsProductSpecific &&
                                                           Products.IsFamily(device.Classifier, e.Metadata.Family));
            if (extension != null)
            {
                return extension.Value;
            }

            return null;
        }

        /// <summary>
        /// Property extensions follow the same two passes: product match first, then family.
        /// </summary>
        private IDevicePropertyExtension GetExtensionProperty(string name, IDevice device)
        {
            Lazy<IDevicePropertyExtension, DevicePropertyMetadataAttributes> extension =
                DevicePropertyExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                             e.Metadata.IsProductSpecific &&
                                                             Products.IsOneOf(device.Classifier, e.Metadata.Products));
            if (extension != null)
            {
                return extension.Value;
            }

            extension = DevicePropertyExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                             !e.Metadata.IsProductSpecific &&
                                                             Products.IsFamily(device.Classifier,
                                                                 e.Metadata.Family));
            if (extension != null)
            {
                return extension.Value;
            }

            return null;
        }

        /// <summary>
        /// Variable lookups use the same order. The two overloads differ only in whether the
        /// classifier is given directly or taken from device.Classifier.
        /// </summary>
        private IClassifierVariableExtension GetExtensionVariables(string name, IClassifier classifier)
        {
            Lazy<IClassifierVariableExtension, ClassifierVariableMetadataAttributes> extension =
                ClassifierVariableExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                                 e.Metadata.IsProductSpecific &&
                                                                 Products.IsOneOf(classifier, e.Metadata.Products));
            if (extension != null)
            {
                return extension.Value;
            }

            extension = ClassifierVariableExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                                 !e.Metadata.IsProductSpecific &&
                                                                 Products.IsFamily(classifier, e.Metadata.Family));
            if (extension != null)
            {
                return extension.Value;
            }

            return null;
        }

        private IDeviceVariableExtension GetExtensionVariables(string name, IDevice device)
        {
            Lazy<IDeviceVariableExtension, DeviceVariableMetadataAttributes> extension =
                DeviceVariableExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                             e.Metadata.IsProductSpecific &&
                                                             Products.IsOneOf(device.Classifier, e.Metadata.Products));
            if (extension != null)
            {
                return extension.Value;
            }

            extension = DeviceVariableExtensions.FirstOrDefault(e => (e.Metadata.Name == name) &&
                                                             !e.Metadata.IsProductSpecific &&
                                                             Products.IsFamily(device.Classifier, e.Metadata.Family));
            if (extension != null)
            {
                return extension.Value;
            }

            return null;
        }

        /// <summary>
        /// This function gatheres all the custom views provided and
        /// attempts to match them up to the relevant device instance.
        /// </summary>
        public void Build()
        {
            // Clearing the flag first means a failed rebuild leaves queries on their defaults, not
            // on a partly replaced set of imports.
            _isBuilt = false;

            try
            {
                // SatisfyImports replaces each ImportMany property with the exports of the shared
                // container.
                DeviceSupportProvider.Container.SatisfyImports(this);
                _isBuilt = true;
            }
            catch (Exception e)
            {
                // The exception is logged, not rethrown, so the caller of Build never sees it and
                // the plugins stay unavailable.
                _log.Error(e, "PluginsManager");
            }
        }

        public object GetProperty(string name, IDevice device)
        {
            if (_isBuilt)
            {
                // Only the extension call is inside the try. An exception from the lookup itself,
                // such as from the Products checks, reaches the caller.
                IDevicePropertyExtension plugin = GetExtensionProperty(name, device);
                try
                {
                    // Null both when no extension matches and when the extension returns null;
                    // PropertyExists tells the two apart.
                    return plugin?.GetProperty(device);
                }
                catch (Exception e)
                {
                    _log.Error(e, "Plugin threw an exception getting property '" + name + "'");
                }
            }

            return null;
        }

        public decimal Maximum(string name, IClassifier classifier)
        {
            if (_isBuilt)
            {
                // When no extension matches, the try is skipped and the default below is returned.
                IClassifierVariableExtension plugin = GetExtensionVariables(name, classifier);
                if (plugin != null)
                {
                    try
                    {
                        // Unbuilt, unmatched and failing cases all give 0, so a real maximum of 0
                        // needs VariableExists to be recognised.
                        return plugin.Maximum(classifier);
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Plugin threw an exception getting variable '" + name + "' maximum");
                    }
                }
            }

            return 0M;
        }

        public decimal Maximum(string name, IDevice device)
        {
            if (_isBuilt)
            {
                // Same lookup as the classifier overload, with the classifier taken from the
                // device.
                IDeviceVariableExtension plugin = GetExtensionVariables(name, device);
                if (plugin != null)
                {
                    try
                    {
                        return plugin.Maximum(device);
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Plugin threw an exception getting variable '" + name + "' maximum");
                    }
                }
            }

            return 0M;
        }

        public object Method(string name, IClassifier classifier, object arg1 = null, object arg2 = null)
        {
            if (_isBuilt)
            {
                IClassifierMethodExtension plugin = GetExtensionMethod(name, classifier);
                try
                {
                    // No matching extension yields null, but an unbuilt provider or a thrown
                    // exception yields boxed false. For example, an unknown name after a
                    // successful Build returns null.
                    return plugin?.Method(classifier, arg1, arg2);
                }
                catch (Exception e)
                {
                    _log.Error(e, "Plugin threw an exception for method '" + name + "'");
                }
            }

            return false;
        }

        public object Method(string name, IDevice device, object arg1 = null, object arg2 = null)
        {
            if (_isBuilt)
            {
                IDeviceMethodExtension plugin = GetExtensionMethod(name, device);

                try
                {
                    // Same result rules as the classifier overload: null for no extension, false
                    // when unbuilt or on an exception.
                    return plugin?.Method(device, arg1, arg2);
                }
                catch (Exception e)
                {
                    _log.Error(e, "Plugin threw an exception for method '" + name + "'");
                }
            }

            return false;
        }

        public bool MethodExists(string name, IClassifier classifier)
        {
            // The && short-circuits, so no lookup runs before Build has succeeded.
            return _isBuilt && GetExtensionMethod(name, classifier) != null;
        }

        public bool MethodExists(string name, IDevice device)
        {
            return _isBuilt && GetExtensionMethod(name, device) != null;
        }

        public decimal Minimum(string name, IClassifier classifier)
        {
            if (_isBuilt)
            {
                IClassifierVariableExtension plugin = GetExtensionVariables(name, classifier);
                if (plugin != null)
                {
                    try
                    {
                        // Minimum falls back to 0 in the same cases as Maximum.
                        return plugin.Minimum(classifier);
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Plugin threw an exception getting variable '" + name + "' minimum");
                    }
                }
            }

            return 0M;
        }

        public decimal Minimum(string name, IDevice device)
        {
            if (_isBuilt)
            {
                // The device overload resolves the variable extension through device.Classifier,
                // like Maximum.
                IDeviceVariableExtension plugin = GetExtensionVariables(name, device);
                if (plugin != null)
                {
                    try
                    {
                        return plugin.Minimum(device);
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Plugin threw an exception getting variable '" + name + "' minimum");
                    }
                }
            }

            return 0M;
        }

        public bool PropertyExists(string name, IDevice device)
        {
            // True only when built and a property extension matches by product or family.
            return _isBuilt && GetExtensionProperty(name, device) != null;
        }

        public bool SetProperty(string name, IDevice device, object arg1, object arg2, object arg3)
        {
            if (_isBuilt)
            {
                IDevicePropertyExtension plugin = GetExtensionProperty(name, device);
                try
                {
                    // Comparing the nullable result with true turns a missing extension (null ==
                    // true is false) and a false reply into false.
                    return plugin?.SetProperty(device, arg1, arg2, arg3) == true;
                }
                catch (Exception e)
                {
                    _log.Error(e, "Plugin threw an exception setting property '" + name + "'");
                }
            }

            return false;
        }

        public bool VariableExists(string name, IClassifier classifier)
        {
            // Existence checks report only whether an extension matches; they never instantiate or
            // call one beyond the lookup.
            return _isBuilt && GetExtensionVariables(name, classifier) != null;
        }

        public bool VariableExists(string name, IDevice device)
        {
            // Same check as the classifier overload, using device.Classifier inside the lookup.
            return _isBuilt && GetExtensionVariables(name, device) != null;
        }
    } // PluginProvider
} // FenveZa.DeviceSupport.Plugins
