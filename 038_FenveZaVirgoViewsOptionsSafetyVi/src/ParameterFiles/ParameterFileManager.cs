/*
 * Resolves the parameter files of a safety slot, all named from the base name Parameters and the
 * extension .erpf, by handing those parts to the SlotFolderManager given at construction, which
 * does the actual path work.
 */
using System;
using System.IO;
using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.State;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ParameterFiles
{
    internal class ParameterFileManager
    {
        private const string BaseFilename = "Parameters";
        private const string FileExtension = ".erpf";
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly SlotFolderManager _slotFolderManager;

        public ParameterFileManager(SlotFolderManager slotFolderManager)
        {
            _slotFolderManager = slotFolderManager;
        }

        public FileInfo GenerateNewFileInfo(DateTime signoffStartTime)
        {
            return _slotFolderManager.GenerateNewFileInfo(BaseFilename, FileExtension, signoffStartTime);
        }

        /// <summary>
        /// Always the fixed name Parameters.erpf, unlike GenerateNewFileInfo, which leaves naming
        /// to the folder manager together with the sign-off start time.
        /// </summary>
        public FileInfo EncryptedParameterFileInfo
        {
            get
            {
                var filename = BaseFilename + FileExtension;
                return _slotFolderManager.GetFileInfo(filename);
            }
        }
    }
}
