/*
 * Extends TransferOptions with settings for parameter transfer. Default hands out a fresh instance
 * on each call, so changing one instance never alters another.
 */
namespace FenveZa.Services.Transfer
{
    public class ParameterTransferOptions : TransferOptions
    {
        /// <summary>
        /// Sets the starting values that are not zero: a failure threshold of 10, with option
        /// modules and custom menu definitions included. FailureBehaviour is already Default from
        /// the base constructor. ExcludeCommsParameters, ExcludeReadOnlyParameters,
        /// ExcludeNonCloneableParameters and KeepIntermediateFiles are never assigned, so they
        /// start false.
        /// </summary>
        public ParameterTransferOptions()
        {
            Method = ParameterTransferMethod.Default;
            FailureBehaviour = FailureBehaviour.Default;
            FailureThreshold = 10;
            IncludeOptionModules = true;
            FileType = ParameterFileType.AutoDetect;
            MaintainTargetCommsParameters = false;
            ExcludeParameterZero = false;
            IncludeCustomMenuDefinitions = true;
        }

        public static ParameterTransferOptions Default
        {
            get { return new ParameterTransferOptions(); }
        }

        public ParameterTransferMethod Method { get; set; }

        public int FailureThreshold { get; set; }

        public bool IncludeOptionModules { get; set; }

        public bool IncludeCustomMenuDefinitions { get; set; }

        public ParameterFileType FileType { get; set; }

        public bool ExcludeCommsParameters { get; set; }

        public bool MaintainTargetCommsParameters { get; set; }

        public bool ExcludeParameterZero { get; set; }

        public bool ExcludeReadOnlyParameters { get; set; }

        public bool ExcludeNonCloneableParameters { get; set; }

        public bool KeepIntermediateFiles { get; set; }
    }
}
