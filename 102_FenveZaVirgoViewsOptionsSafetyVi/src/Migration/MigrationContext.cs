/*
 * Holds the state of one module-version migration: the source device and its classifier, the
 * requested target classifier, the target device a migration creates, the outcome, the property
 * items carried over, and six lists that sort each parameter by whether it was copied and why not.
 */
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.PropertyCollection;
using System.Collections.Generic;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration
{
    public class MigrationContext
    {
        public MigrationContext(IOption sourceModule, IClassifier targetClassifier)
        {
            SourceModule    = sourceModule;
            TargetClassifier = targetClassifier;
        }

        public IDevice SourceModule { get; }
        /// <summary>
        /// Null when SourceModule is null, as the context's source can be when no matching module
        /// is found.
        /// </summary>
        public IClassifier SourceClassifier => SourceModule?.Classifier;
        /// <summary>
        /// Starts null and is assigned by BaseMigration.Migrate once the source version check
        /// passes.
        /// </summary>
        public IDevice TargetModule { get; set; }
        public IClassifier TargetClassifier { get; }

        public MigrationResult Result { get; set; }
        /// <summary>
        /// Receives the source's property items by reference; nothing here applies them to
        /// TargetModule.
        /// </summary>
        public List<PropertyItem> TargetModuleProperties { get; } = new List<PropertyItem>();

        public IList<IParameter> ParametersCopied { get; } = new List<IParameter>();
        /// <summary>
        /// Every entry here is also added to ParametersCopied, so this list is a subset holding the
        /// values that were clamped to the target's range.
        /// </summary>
        public IList<IParameter> ParametersCopied_Adjusted { get; } = new List<IParameter>();
        public IList<IParameter> ParametersNotCopied_NoSource { get; } = new List<IParameter>();
        public IList<IParameter> ParametersNotCopied_NoTarget { get; } = new List<IParameter>();
        public IList<IParameter> ParametersNotCopied_TargetNotWritable { get; } = new List<IParameter>();
        public IList<IParameter> ParametersNotCopied_IsDefault { get; } = new List<IParameter>();
    }
}
