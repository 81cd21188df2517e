/*
 * Options for a parameter transfer, with defaults set in the constructor; Default returns a fresh
 * instance on each read, so changing it affects no other caller.
 */
namespace FenveZa.Transfers {
    public class ParameterTransferOptions : TransferOptions {
        /// <summary>
        /// The default failure threshold is ten. Option modules and custom menu definitions are
        /// included, and the file type is auto-detected. The exclude flags not set here, and
        /// KeepIntermediateFiles, start false.
        /// </summary>
        public ParameterTransferOptions() {
            Method = ParameterTransferMethod.Default;
            FailureBehaviour = Transfers.FailureBehaviour.Default;
            FailureThreshold = 10;
            IncludeOptionModules = true;
            FileType = ParameterFileType.AutoDetect;
            MaintainTargetCommsParameters = false;
            ExcludeParameterZero = false;
            IncludeCustomMenuDefinitions = true;
        }

        public static ParameterTransferOptions Default => new ParameterTransferOptions();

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
