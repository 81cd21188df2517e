namespace FenveZa.Virgo.UI.Views.ParameterCompare.Commands
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Windows;

    using Core.OEM;

    using ActivityShell.Application.Settings;
    using ActivityShell.Commands;

    using Devices;

    using Parameters;

    using Virgo.UI.Views.ParameterCompare.UI;

    /// <summary>
    /// The parameter file compare commands.
    /// </summary>
    internal abstract class ParameterFileCompareCommands : Command
    {
        #region Fields

        /// <summary>
        /// Default online file storage location to be used by OnLineCommands class.
        /// If an online snapshot is taken and you don't want to load it as the Online file (e.g. your doing a restore drive ops) then use this file
        /// to open the file without updating the online parameter file.
        /// </summary>
        internal const string OnlineSnapshotFilename = "Online Snapshot.parfile";

        /// <summary>
        /// The _image uri.
        /// </summary>
        protected Uri _imageUri;

        /// <summary>
        /// The command manager.
        /// </summary>
        [Import]
        protected ICommandManager CommandManager;

        /// <summary>
        /// The user settings.
        /// </summary>
        [Import("UserSettings", typeof(ISettings))]
        protected ISettings UserSettings;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFileCompareCommands"/> class.
        /// </summary>
        /// <param name="text">
        /// The text.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="tooltip">
        /// The tooltip.
        /// </param>
        internal ParameterFileCompareCommands(string text, string name, string tooltip)
            : base(text, name, typeof(ParameterFileCompareCommands), tooltip)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the online snapshot location.
        /// </summary>
        internal string OnlineSnapshotLocation => Path.Combine(Path.GetTempPath(), OEMInfo.CompanyFolderName, OnlineSnapshotFilename);

        /// <summary>
        /// Gets a value indicating whether do not show again user key set.
        /// </summary>
        protected bool DoNotShowAgainUserKeySet
        {
            get
            {
                // The setting may never have been written. A missing setting reads as false, so
                // the dialog still shows on first use.
                var doNotShowAgain = UserSettings.GetSetting("app.views.compare.onlineinfo.donotshowagain");

                // The cast assumes a stored value is a boolean. A setting holding any other type
                // throws here rather than reading as false.
                return doNotShowAgain != null && (bool)doNotShowAgain.Value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The informs the user that the compare will upload files from the drive onto their machine.
        /// <para>Returns true if they agree.</para>
        /// </summary>
        /// <returns>
        /// True if the user agrees.
        /// </returns>
        protected bool InformUserOfUpload()
        {
            if (DoNotShowAgainUserKeySet)
            {
                return true;
            }

            // Reached only when the user has not opted out. The dialog is modal, so the command
            // waits here until the user answers.
            var informUserOfUpload = new CompareInfoDialog();
            var result = informUserOfUpload.ShowDialog();

            // ShowDialog returns a nullable bool. A null result counts as agreement, so only an
            // explicit false stops the upload.
            if (result != null)
            {
                return result.Value;
            }

            return true;
        }

        /// <summary>
        /// The upload to project drive.
        /// </summary>
        /// <param name="drv">
        /// The drv.
        /// </param>
        protected bool UploadToProjectDrive(IDrive drv)
        {
            // Commands are looked up by name at run time. A false return means no command by that
            // name is registered, and it says nothing about whether the upload succeeded.
            var command = CommandManager.GetCommandByName("UploadValuesToProjectDriveCommand");
            if (command != null)
            {
                command.Execute(command.CreateExecutionContext(this, drv));
                return true;
            }

            return false;
        }

        /// <summary>
        /// The upload to file.
        /// </summary>
        /// <param name="drv">
        /// The drv.
        /// </param>
        /// <returns>
        /// The <see cref="IParameterFile"/>.
        /// </returns>
        protected IParameterFile UploadToFile(IDrive drv)
        {
            var command = CommandManager.GetCommandByName("TransferPhysicalDriveToFileCommand");

            if (command != null)
            {
                // Every snapshot goes to the same temp path, so a new snapshot overwrites the
                // previous one.
                var file = CreateTempFile(drv);
                var context = command.CreateExecutionContext(this, new KeyValuePair<IDevice, IParameterFile>(drv, file));
                // This marks the transfer as a silent execution so the transfer command can tell
                // it runs as part of a compare.
                context.Context = "SilentExecution";
                command.Execute(context);

                try
                {
                    // The transfer fills the file in memory, and this second save writes the
                    // uploaded values. A failure is only logged and the file is still returned, so
                    // the compare can go on with what it holds.
                    file.Save();
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error saving to a file for online snapshot compare");
                }

                return file;
            }

            // A null return means the transfer command is not registered. No temp file has been
            // created in that case.
            return null;
        }

        /// <summary>
        /// The create temp file.
        /// </summary>
        /// <param name="drv">
        /// The drv.
        /// </param>
        /// <returns>
        /// The <see cref="IParameterFile"/>.
        /// </returns>
        protected IParameterFile CreateTempFile(IDevice drv)
        {
            var file = new ParameterFile();
            file.Create(OnlineSnapshotLocation);
            file.FileType = ParameterFileType.Snapshot;
            file.Classifier = drv.Classifier;
            file.Mode = drv.Mode;
            file.Model = drv.Model;
            file.Region = drv.Region;
            file.Language = drv.Language;
            file.DisplayName = drv.DisplayName;
            file.SerialNumber = drv.SerialNumber;
            file.FirmwareVersion = drv.FirmwareVersion;
            // Owner links the snapshot file to the drive it came from. The fields above copy the
            // drive's identity so the file describes that drive.
            file.Owner = drv;

            try
            {
                // The path was already passed to Create; SaveAs writes the new file with the
                // drive's identity fields to disk. A non-Ok status is only logged, so callers
                // still get the file object.
                if (file.SaveAs(OnlineSnapshotLocation) != ParameterFileStatus.Ok)
                {
                    Logger.Error("Unable to save online snapshot file to {0}", OnlineSnapshotLocation);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Exception saving Online snapshot file");
            }

            return file;
        }

        /// <summary>
        /// The on is available.
        /// </summary>
        /// <param name="commandContext">
        /// The command context.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // The null-conditional makes a null context count as unavailable. Both a live device
            // and a parameter file can be compared.
            return commandContext?.Parameter is IDevice || commandContext?.Parameter is IParameterFile;
        }

        #endregion
    }
}
