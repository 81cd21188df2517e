/*
 * Declares cdecl P/Invoke entry points into ParameterManager.dll: setting a database handle and
 * drive mode, then querying menu number range, per-menu parameter counts, version with CRC, and
 * per-parameter information. Outputs come back either as int results or through ref arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace ParameterManagerWrapper
{
    static class NativeMethods
    {
        [DllImport("ParameterManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetDatabase(IntPtr database, int driveMode);

        [DllImport("ParameterManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCustomisedMenuData(int menuNum, int data);

        [DllImport("ParameterManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetFirstMenuNum();

        [DllImport("ParameterManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetLastMenuNum();

        [DllImport("ParameterManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMaxParamNumInMenu(int menuNum);

        /// <summary>
        /// The CRC comes back through crc, separately from the int result.
        /// </summary>
        [DllImport("ParameterManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetVersionAndCRC(int menuNum, int driveMode, ref UInt32 crc);

        [DllImport("ParameterManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCustomMenuParameterInfo(int menuNum, int parameterNum, ref ParameterInfo parameterInfo);

        /// <summary>
        /// Sequential layout is the struct default, so these eleven ints marshal in declared order;
        /// reordering or retyping fields breaks the match with the native layout.
        /// </summary>
        internal struct ParameterInfo
        {
            public int Default;
            public int Size;
            public int Min;
            public int Max;
            public int DecimalPlaces;
            public int Units;
            public int Format;
            public int PseudoReadOnly;
            public int Readable;
            public int Writeable;
            public int Bipolar;
         }
    }
}
