/*
 * Builds the tree of power nodes that the diagnostic control shows and binds it to the control's
 * tree view. IdentifyPowerNodes stores the control and connection in fields, checks that the drive
 * is online, connects, and reads the drive type and database version on a worker thread. If that
 * read fails or either value is rejected, it stops with a single None node that carries a message.
 * Otherwise it asks the private counting methods, each run through Task.Run, how many parallel
 * interfaces, rectifier auxiliary boards and rectifiers exist, nests PowerNode objects to match,
 * and appends them to PowerNodes. A run only appends, so the caller clears PowerNodes before
 * rediscovery, as the refresh handler does.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FenveZa.TorsaRex.Common;

namespace FenveZa.TorsaRex.PowerSystemDiagTool
{
    /// <summary>
    /// Power System Discovery class
    /// </summary>
    class PowerSystemDiscovery
    {
        /// <summary>
        /// Set by IdentifyPowerNodes before any worker task starts; GetDatabaseVersionAndDriveType
        /// reads it on the thread pool.
        /// </summary>
        private DriveAccess _comms;
        /// <summary>
        /// The control whose tree view, path text and refresh button are updated; it is touched
        /// only in IdentifyPowerNodes, after each await resumes on the context of the WPF event
        /// handler that started the run.
        /// </summary>
        private PowerSystemDiagToolControl _tc;

        /// <summary>
        /// Identify power nodes from communications
        /// </summary>
        /// <param name="TC"></param>
        /// <param name="comms"></param>
        public async void IdentifyPowerNodes(PowerSystemDiagToolControl TC, DriveAccess comms)
        {
            _comms = comms;
            _tc = TC;

            // When the drive is offline, one None node is added with the message as both its name
            // and its path and bound at once. No connection is attempted, and the refresh button
            // is left as it was.
            if (!_comms.DriveOnlineInConnect)
            {
                PowerNodes.Add(new PowerNode("Drive is not online", PowerNodeType.None, "Drive is not online"));
                _tc.PowerSystemTreeView.DataContext = PowerNodes;
                return;
            }

            // Refresh waits until this run ends, so no second run shares the list or the connection.
            _tc.RefreshButton.IsEnabled = false;

            _comms.ConnectToDrive();

            var databaseVersion = 0;
            var driveType = -1;

            // The lambda writes the two captured locals through its out arguments on a worker
            // thread; they are read only after the await, once the task has finished. On
            // CommsError neither value is used.
            if (await Task.Run(() => GetDatabaseVersionAndDriveType(out databaseVersion, out driveType)) == DriveCommsStatus.CommsError)
            {
                const string driveStatus = @"Drive Communications Error";
                const string driveErrorMessage = @"Drive Communications Error. Click Refresh to retry.";
                // The None node's path holds the full message, and the selection handler shows
                // only the path for None nodes, so selecting this node repeats the message.
                PowerNodes.Add(new PowerNode(driveStatus, PowerNodeType.None, driveErrorMessage));
                _tc.PowerSystemTreeView.DataContext = PowerNodes;
                _tc.PowerNodePath.Text = driveErrorMessage;
                // Each early return after the button was disabled enables it again, so the user
                // can retry.
                _tc.RefreshButton.IsEnabled = true;
                return;
            }

            // Only drive type 0 goes on. Any other value, including the initial -1, ends discovery
            // with the compatibility message.
            switch (driveType)
            {
                case 0:
                    break;
                default:

                    // Not Compatible
                    const string unknownDriveType = @"Incorrect drive type";
                    const string compatibleTypesErrorMessage = @"This tool is not compatible with the connected drive.";
                    PowerNodes.Add(new PowerNode(unknownDriveType, PowerNodeType.None, compatibleTypesErrorMessage));
                    _tc.PowerSystemTreeView.DataContext = PowerNodes;
                    _tc.PowerNodePath.Text = compatibleTypesErrorMessage;
                    _tc.RefreshButton.IsEnabled = true;
                    return;
            }

            // Versions below 4100 stop discovery; 4100 itself passes.
            if (databaseVersion < 4100)
            {
                const string incompatibleFirmware = @"Incorrect firmware version";
                const string incompatibleFirmwareErrorMessage = @"Drive firmware must have firmware V0x.58.00.00 or later.";
                PowerNodes.Add(new PowerNode(incompatibleFirmware, PowerNodeType.None, incompatibleFirmwareErrorMessage));
                _tc.PowerSystemTreeView.DataContext = PowerNodes;
                _tc.PowerNodePath.Text = incompatibleFirmwareErrorMessage;
                _tc.RefreshButton.IsEnabled = true;
                return;
            }

            string nodeName;
            string powerNodePath;

            // When this is true, a childless Remote Control Pod node with an empty path is added
            // ahead of the parallel interfaces; IsRemoteMasterPresent returns true, so the pod
            // node is always added.
            if (await Task.Run(IsRemoteMasterPresent))
            {
                /* Parallel Node */
                nodeName = "Remote Control Pod";
                powerNodePath = string.Empty;

                PowerNodes.Add(new PowerNode(nodeName, PowerNodeType.ParallelInterface, powerNodePath));
            }

            // Get number of Parallel Interfaces
            var numberOfParallelInterfaces = await Task.Run(GetNumberOfParallelInterfaces);
            
            // GetNumberOfParallelInterfaces returns 5, so this branch builds five interface
            // subtrees. A count of zero or less would take the else branch and build a single
            // Power Module root instead.
            if (numberOfParallelInterfaces > 0)
            {
                // Has Parallel Interfaces
                for (int parallelInterfaceNode = 1; parallelInterfaceNode <= numberOfParallelInterfaces; parallelInterfaceNode++)
                {
                    nodeName = $"Parallel Interface {parallelInterfaceNode}";
                    // A path holds only the chain of parent names, each with a leading backslash;
                    // the selection handler appends the node's own name. Here the interface gets
                    // "", its Power Module gets "\Parallel Interface 1", and that module's
                    // children get "\Parallel Interface 1\Power Module".
                    powerNodePath = "";

                    var parallelingInterface = new PowerNode(nodeName, PowerNodeType.ParallelInterface, powerNodePath);
                    powerNodePath += $@"\{nodeName}";
                    nodeName = $"Power Module";
                    var powerModule = new PowerNode(nodeName, PowerNodeType.PowerBoard, powerNodePath);
                    powerNodePath += $@"\{nodeName}";

                    // The loop counter is captured, but the await finishes before the counter
                    // advances, so each call sees the current interface number. Counts returned:
                    // interface 1 gives 1 board, interface 2 gives 2, and interfaces 3 to 5 give
                    // 0.
                    var numberOfRectifierAuxiliaryBoards = await Task.Run(() => GetNumberOfRectifierAuxilaryBoards(parallelInterfaceNode));

                    if (numberOfRectifierAuxiliaryBoards > 0)
                    {
                        for (int rectifierAuxNode = 1; rectifierAuxNode <= numberOfRectifierAuxiliaryBoards; rectifierAuxNode++)
                        {
                            nodeName = $"Rectifier Auxiliary {rectifierAuxNode}";
                            var rectifierAux = new PowerNode(nodeName, PowerNodeType.RectifierAuxiliary, powerNodePath);

                            // A separate variable keeps powerNodePath at the Power Module level,
                            // so the next auxiliary board is not nested under this one.
                            var temporaryPowerNodePath = powerNodePath + $@"\{nodeName}";

                            // Odd interface numbers give 1 rectifier per board and even numbers
                            // give 2. Interface 1 gets one board holding Rectifier 1; interface 2
                            // gets two boards, each holding Rectifier 1 and Rectifier 2.
                            var numberOfRectifiers = await Task.Run(() => GetNumberOfRectifiers(parallelInterfaceNode, rectifierAuxNode));

                            for (int rectifier = 1; rectifier <= numberOfRectifiers; rectifier++)
                            {
                                nodeName = $"Rectifier {rectifier}";
                                rectifierAux.SubNodes.Add(new PowerNode(nodeName, PowerNodeType.Rectifier, temporaryPowerNodePath));
                            }
                            powerModule.SubNodes.Add(rectifierAux);
                        }
                    }
                    else
                    {
                        // Does a rectifier exist on the system
                        if (await Task.Run(() => IsRectifierPresent(parallelInterfaceNode)))
                        {
                            // This is reached only when there are no auxiliary boards, and the
                            // lone Rectifier sits directly under the module. IsRectifierPresent is
                            // true below 4, so interface 3 gets a Rectifier while interfaces 4 and
                            // 5 end with an empty Power Module.
                            powerModule.SubNodes.Add(new PowerNode(@"Rectifier", PowerNodeType.Rectifier, powerNodePath));
                        }

                    }

                    parallelingInterface.SubNodes.Add(powerModule);
                    // Interfaces are appended after the pod node, in ascending number.
                    PowerNodes.Add(parallelingInterface);
                }
            }
            else
            {
                nodeName = $"Power Module";
                powerNodePath = "";
                // Without parallel interfaces, the Power Module is a root node with an empty path,
                // and its children are queried with interface number 0.
                var powerModule = new PowerNode(nodeName, PowerNodeType.PowerBoard, powerNodePath);
                powerNodePath += $@"\{nodeName}";

                // Get number of Rectifier Auxiliary Boards
                var numberOfRectifierAuxiliaryBoards = await Task.Run(() => GetNumberOfRectifierAuxilaryBoards(0));

                // GetNumberOfRectifierAuxilaryBoards(0) returns 0, so this path falls through to
                // the rectifier check.
                if (numberOfRectifierAuxiliaryBoards > 0)
                {
                    // Has Rectifier Aux Board(s)
                    for (int rectifierAuxNode = 1; rectifierAuxNode <= numberOfRectifierAuxiliaryBoards; rectifierAuxNode++)
                    {
                        nodeName = $"Rectifier Auxiliary {rectifierAuxNode}";
                        var rectifierAux = new PowerNode(nodeName, PowerNodeType.RectifierAuxiliary, powerNodePath);

                        var temporaryPowerNodePath = powerNodePath + $@"\{nodeName}";

                        // Number of rectifiers on the rectifier aux board
                        var numberOfRectifiers = await Task.Run(() => GetNumberOfRectifiers(0, rectifierAuxNode));

                        // Interface 0 is even, so GetNumberOfRectifiers returns 2 for each board.
                        for (int rectifierNode = 1; rectifierNode <= numberOfRectifiers; rectifierNode++)
                        {
                            nodeName = $"Rectifier {rectifierNode}";
                            rectifierAux.SubNodes.Add(new PowerNode(nodeName, PowerNodeType.Rectifier, temporaryPowerNodePath));
                        }

                        powerModule.SubNodes.Add(rectifierAux);
                    }
                }
                else
                {
                    // Does a rectifier exist on the system
                    if (await Task.Run(() => IsRectifierPresent(0)))
                    {
                        // IsRectifierPresent(0) is true, so the module gets one Rectifier with the
                        // path "\Power Module".
                        powerModule.SubNodes.Add(new PowerNode(@"Rectifier", PowerNodeType.Rectifier, powerNodePath));
                    }
                }

                PowerNodes.Add(powerModule);
            }

            // Binding happens once, after every node is built. PowerNodes is a plain List, which
            // raises no change notifications, so the view would not see nodes added after binding.
            // The refresh handler sets the context to null first, so binding the same list again
            // redraws the tree.
            _tc.PowerSystemTreeView.DataContext = PowerNodes;
            _tc.RefreshButton.IsEnabled = true;
        }

        /// <summary>
        /// Is RMC present
        /// </summary>
        /// <returns></returns>
        private bool IsRemoteMasterPresent()
        {
            return true;
        }

        /// <summary>
        /// Number of parallel interfaces present
        /// </summary>
        /// <returns></returns>
        private int GetNumberOfParallelInterfaces()
        {
            var numberOfParallelInterfaces = 5;
            return numberOfParallelInterfaces;
        }

        /// <summary>
        /// Number of rectifier auxiliary boards present
        /// </summary>
        /// <param name="parallelInterfaceNumber"></param>
        /// <returns></returns>
        private int GetNumberOfRectifierAuxilaryBoards(int parallelInterfaceNumber)
        {
            // Returns the interface number itself for 0 to 2 and 0 above that: 0 gives 0, 1 gives
            // 1, 2 gives 2 and 3 gives 0. A negative number is returned as it is, and the caller's
            // greater-than-zero check treats it like no boards.
            if (parallelInterfaceNumber <= 2)
                return parallelInterfaceNumber;

            return 0;
        }

        /// <summary>
        /// Number of rectifiers on a rectifier auxiliary board
        /// </summary>
        /// <param name="parallelInterfaceNumber"></param>
        /// <param name="rectifierAuxiliaryNumber"></param>
        /// <returns></returns>
        private int GetNumberOfRectifiers(int parallelInterfaceNumber, int rectifierAuxiliaryNumber)
        {
            // Only the parity of the interface number matters: odd gives 1 and even, including 0,
            // gives 2. A negative odd number leaves remainder -1, which is also non-zero, so it
            // gives 1.
            if(parallelInterfaceNumber % 2 != 0)
                return 1;
            
            return 2;
        }

        /// <summary>
        /// Is a rectifier present attached to the power board
        /// </summary>
        /// <param name="parallelInterfaceNumber"></param>
        /// <returns></returns>
        private bool IsRectifierPresent(int parallelInterfaceNumber)
        {
            // True for any number below 4, including 0 and negative numbers.
            if (parallelInterfaceNumber < 4)
            {
                // Show the Rectifier node on the tree view
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get drive type and database version
        /// </summary>
        /// <param name="databaseVersion"></param>
        /// <param name="driveType"></param>
        /// <returns></returns>
        private DriveCommsStatus GetDatabaseVersionAndDriveType(out int databaseVersion, out int driveType)
        {
            // Assigned first so the out parameter has a value on the early-return paths too, as C#
            // requires.
            databaseVersion = 0;
            int commsVersion;
            int apiLevel;
            string driveDescription;

            // Both requests must succeed; the first one to fail returns CommsError and the rest
            // are skipped.
            if (!_comms.GetIdentifyData(DriveAccess.IdentifyRequest.Online, out driveType, out commsVersion, out apiLevel,
                out driveDescription))
            {
                return DriveCommsStatus.CommsError;
            }

            if (!_comms.GetObjectInfo(1, 0, DriveAccess.ObjectInfoTypes.RawDataBlock))
            {
                return DriveCommsStatus.CommsError;
            }

            // Read only after GetObjectInfo reports success.
            databaseVersion = _comms.ReadResponseInt;
            return DriveCommsStatus.OK;
        }

        /// <summary>
        /// The root list, kept across runs and bound as the tree view's DataContext; the control's
        /// refresh handler clears it, not this class.
        /// </summary>
        public List<PowerNode> PowerNodes { get; private set; } = new List<PowerNode>();

        /// <summary>
        /// Drive communications status
        /// </summary>
        private enum DriveCommsStatus
        {
            /// <summary>
            /// IdentifyPowerNodes checks for CommsError alone, so any other value lets discovery go
            /// on.
            /// </summary>
            OK,
            CommsError,
        }
    }
}
