using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace ParameterManagerWrapper
{
    /// <summary>
    ///     Class that wraps the DLL methods used by the simultaneous set up tool to read drive menu settings.
    /// </summary>
    public class ParameterManager : IDisposable
    {
        /// <summary>
        ///     Whether this object has been disposed.
        /// </summary>
        private bool _disposed;

        /// <summary>
        ///     Pointer to unmanaged memory allocation containing parameter database
        /// </summary>
        private readonly IntPtr _databasePtr;

        /// <summary>
        ///     Selects the drive mode to be used for identifying parameters, 1 for standard mode, 2 for drive sync mode.
        /// </summary>
        private readonly int _driveMode;

        #region Class Creation and Destruction

        /// <summary>
        /// Creates a new instance of a ParameterManager object
        /// </summary>
        /// <param name="database">drive parameter database</param>
        /// <param name="driveMode">specify either standard (1) or drivesync (2) databases</param>
        public ParameterManager(Byte[] database, int driveMode)
        {
            _driveMode = driveMode;
            // For a byte array SizeOf gives 1, so a 4096-byte database allocates 4096 bytes. An
            // empty array throws here, before anything is allocated.
            int size = Marshal.SizeOf(database[0]) * database.Length;
            // This block is kept in a field and freed only in Dispose, so the pointer passed to
            // SetDatabase stays valid for this object's lifetime.
            _databasePtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(database, 0, _databasePtr, database.Length);
            NativeMethods.SetDatabase(_databasePtr, _driveMode);
        }

        /// <summary>
        /// Finalizer: called when the object is garbage collected.
        /// </summary>
        ~ParameterManager()
        {
            Dispose(false);
        }
        #endregion

        public void WriteCustomMenuPardef(string filename)
        {
            IParameterFile customMenuDefinition = CreateCustomMenuPardef();
            // The definition is rebuilt from the database on every call.
            customMenuDefinition.SaveAs(filename);
        }

        public IParameterFile CreateCustomMenuPardef()
        {
            var parFile = new ParameterFile
            {
                ParameterSerialisationOptions = ParameterSerialisationOptions.OmitDefaults,
                Classifier = new FenveZa.Devices.Implementation.Classifier(-1, -1, -1)
            };

            IEnumerable<int> customMenuNumbers = GetCustomMenuNumbers();

            foreach (int customMenuNumber in customMenuNumbers)
            {
                uint crc;
                // Menus reaching this point have already passed the version check, so the version
                // here is above 0.
                int version = GetVersionAndCrc(customMenuNumber, out crc);
                FileMenu customMenu = new FileMenu(customMenuNumber, "")
                {
                    Name = string.Format("CustomMenu_{0:D2}", customMenuNumber),
                    Type = FenveZa.Menus.MenuSubType.Generic,
                    Caption = string.Format("M{0:D2}", customMenuNumber),
                    Version = version,
                    CRC = crc,
                    IsCustomisable = true,
                    IsUserCustomised = true
                };

                foreach (var parameter in GetCustomMenuParameters(customMenuNumber))
                {
                    customMenu.AddParameter(parameter);
                }

                parFile.AddMenu(customMenu);
            }

            return parFile;
        }

        /// <summary>
        ///   Gets a list of custom menu numbers present in the drive
        /// </summary>
        private IEnumerable<int> GetCustomMenuNumbers()
        {
            // The first and last menu numbers are read once and both are included. If first is
            // greater than last, no menus are returned. Menus are checked lazily as the caller
            // enumerates.
            for (int menu = GetFirstMenuNum(), lastMenu = GetLastMenuNum(); menu <= lastMenu; menu++)
            {
                if (IsCustomMenuDefined(menu))
                {
                    yield return menu;
                }
            }
        }

        /// <summary>
        /// Gets the first menu available in the parameter logistics database
        /// </summary>
        /// <returns>lowest menu number available</returns>
        public int GetFirstMenuNum()
        {
            return NativeMethods.GetFirstMenuNum();
        }

        /// <summary>
        /// Gets the last menu available in the parameter logistics database
        /// </summary>
        /// <returns>highest menu number available</returns>
        public int GetLastMenuNum()
        {
            return NativeMethods.GetLastMenuNum();
        }

        /// <summary>
        /// Checks whether a definition for a menu exists in the database
        /// </summary>
        /// <param name="menuNum">the menu number to check for</param>
        /// <returns>true if the menu is defined, false otherwise</returns>
        public bool IsCustomMenuDefined(int menuNum)
        {
            // A menu counts as defined only if it has a non-zero size (selector 0) and a version
            // above 0. The CRC is fetched again when the menu is built.
            return (GetCustomisedMenuData(menuNum, 0) > 0 && GetVersionAndCrc(menuNum, out _) > 0);
        }

        /// <summary>
        /// Gets basic custom menu data
        /// </summary>
        /// <param name="menuNum">integer menu number</param>
        /// <param name="data">
        ///  selector for request data
        ///  0 return size of menu count
        ///  1 returns menu ordinal position
        ///  2 return parameter number of menu header
        ///  3 return parameter number of security header
        ///  4 return fixed parameters control
        ///  5 return menu visibility
        ///  6 return menu read-only status
        /// </param>
        public int GetCustomisedMenuData(int menuNum, int data = 0)
        {
            return NativeMethods.GetCustomisedMenuData(menuNum, data);
        }

        /// <summary>
        /// Determines the version and CRC associated with the specified menu definition
        /// </summary>
        /// <param name="menuNum">the menu number of the definition to check</param>
        /// <param name="crc">the value for CRC of the specified menu</param>
        /// <returns>the version number, or 0 if the menu is not defined</returns>
        public int GetVersionAndCrc(int menuNum, out uint crc)
        {
            // Preset so the caller sees 0 if the native call leaves the CRC untouched.
            crc = 0;
            return NativeMethods.GetVersionAndCRC(menuNum, _driveMode, ref crc);
        }

        private IEnumerable<IParameter> GetCustomMenuParameters(int customMenuNumber)
        {
            int maxParamMenu = GetMaxParamNumInMenu(customMenuNumber);
            // Parameter numbers run from 1 to the maximum, inclusive. Numbers the native call
            // rejects are skipped, and a maximum of 0 or less gives an empty menu.
            for (int param = 1; param <= maxParamMenu; param++)
            {
                IParameter parameter;
                if(GetCustomMenuParameterInfo(customMenuNumber, param, out parameter))
                {
                    yield return parameter;
                }
            }
        }

        /// <summary>
        /// Gets basic custom menu data
        /// </summary>
        /// <param name="menuNum">integer menu number</param>
        public int GetMaxParamNumInMenu(int menuNum)
        {
            return NativeMethods.GetMaxParamNumInMenu(menuNum);
        }

        public bool GetCustomMenuParameterInfo(int menuNum, int parameterNum, out IParameter parameter)
        {
            NativeMethods.ParameterInfo parameterInfo = new NativeMethods.ParameterInfo();
            // Only a return value of exactly 1 means the parameter exists. Any other value skips
            // it.
            if(NativeMethods.GetCustomMenuParameterInfo(menuNum, parameterNum, ref parameterInfo) == 1)
            {
                // The current value and the Default are built from the same raw default, so a
                // freshly built file holds defaults only.
                var parameterFileParameter = new Parameter(menuNum, parameterNum, new PValue(parameterInfo.Default, parameterInfo.DecimalPlaces));
                // Menu 5, parameter 12 gives "CustomMenu_05_012".
                parameterFileParameter.Name = string.Format("CustomMenu_{0:D2}_{1:D3}", menuNum, parameterNum);
                parameterFileParameter.Caption = string.Format("CustomParameter{0}", parameterNum);
                parameterFileParameter.Default = new PValue(parameterInfo.Default, parameterInfo.DecimalPlaces);
                parameterFileParameter.Size = parameterInfo.Size;
                // Every size is numeric (ParameterType has no separate long type); Size keeps the width.
                parameterFileParameter.Type = ParameterType.Numeric;
                parameterFileParameter.Minimum = new PValue(parameterInfo.Min, parameterInfo.DecimalPlaces);
                parameterFileParameter.Maximum = new PValue(parameterInfo.Max, parameterInfo.DecimalPlaces);
                parameterFileParameter.Precision = parameterInfo.DecimalPlaces;
                parameterFileParameter.UnitId = parameterInfo.Units;
                // A non-zero native flag becomes true.
                parameterFileParameter.PseudoReadOnly = Convert.ToBoolean(parameterInfo.PseudoReadOnly);
                parameterFileParameter.Readable = Convert.ToBoolean(parameterInfo.Readable);
                parameterFileParameter.Writeable = Convert.ToBoolean(parameterInfo.Writeable);
                parameterFileParameter.Signed = Convert.ToBoolean(parameterInfo.Bipolar);
                parameter = parameterFileParameter;
                return true;
            }
            parameter = null;
            return false;
        }

        #region IDispose Members and destructor

        /// <summary>
        /// Disposes of resources used
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This stops the finalizer from running after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// Implements the actual Dispose logic.
        /// This was split out from the Dispose method to allow this object to be atomically disposed when it is being disposed of by the destructor.
        /// (If this method is called by the destructor, then calling the dispose method would be illegal, as managed objects cannot be referenced in the destructor.)
        /// This method is also protected to allow inheriting classes to override it and extend it.
        protected virtual void Dispose(bool disposing)
        {
            // Prevents a second FreeHGlobal on the same pointer when Dispose is called more than
            // once.
            if (_disposed)
            {
                return;
            }

            // The native block is freed whether disposing is true or false, because it is not a
            // managed object.
            Marshal.FreeHGlobal(_databasePtr);
            
            _disposed = true;
        }
        #endregion
    }
}
