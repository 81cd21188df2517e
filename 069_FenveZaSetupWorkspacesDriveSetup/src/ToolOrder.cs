/*
 * Fixed sort keys for the tool tree. Top-level tools are spaced 1000 apart, and the nested
 * SetupNode and DiagnosticsNode keys order the children within their parent. int.MinValue places
 * the first child ahead of any other key.
 */
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
    internal static class ToolOrder
    {
        internal static int Setup => 1000;
        internal static int OnboardSlot => 2000;
        internal static int Options => 3000;
        internal static int Solutions => 4000;
        internal static int SimulatedEncoder => 5000;
        internal static int Maintenance => 6000;
        internal static int Scope => 7000;
        internal static int TerminalOverview => 8000;
        internal static int Diagnostic => 9000;
        internal static int ParameterReference => 10000;
        internal static int Parameters => 11000;
        internal static int BlockDiagrams => 12000;
        internal static int Files => 13000;

        internal static class DiagnosticsNode
        {
            internal static int DriveDiagnostics => int.MinValue;
            internal static int DestinationConflicts => 1000;
            internal static int OnboardScope => 2000;
        }
        
        internal static class SetupNode
        {
            internal static int DriveConfiguration => int.MinValue;
            internal static int MotorFeedback => 1000;
            internal static int Brake => 2000;
            internal static int References => 3000;
            internal static int Limits => 4000;
            internal static int DownloadSave => 6000;
            /// <summary>
            /// Autotune at 7000 sorts ahead of Inertia at 8000 within the setup node. Changing
            /// either value reorders the two, since tools are sorted with OrderBy on Index.
            /// </summary>
            internal static int Autotune => 7000;
            internal static int Inertia => 8000;
            internal static int Performance => 9000;
            internal static int Finalise => 10000;

            
        }
    }
}
