/*
 * Keeps the safety module login settings in memory and stores them as login.safety.xml in the
 * folder supplied by SlotFolderManager. Construction resolves the file location, subscribes to
 * slot folder changes and loads the file, falling back to blank settings when nothing can be read.
 * Save serialises the current settings, creating the slot folder if needed, and Delete blanks the
 * settings and removes the file. A slot folder change only re-resolves the file location; the
 * settings in memory are kept. Dispose removes the event subscription.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Security
{
    using System;
    using System.IO;

    using FenveZa.Common.Utils.Serialization;
    using FenveZa.Virgo.Views.Options.SafetyUtilities;
    using FenveZa.Virgo.Views.Options.SafetyViews.State;

    using NLog;

    internal class LoginSettingsManager : IDisposable
    {
        private const string LoginFilename = "login.safety.xml";
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly SlotFolderManager _slotFolderManager;
        private FileInfo _loginFileInfo;
        /// <summary>
        /// Last file object read or written; it is replaced on Save and cleared on Delete.
        /// </summary>
        private LoginSettingsFile _loginSettingsFile;

        public SafetyComponent SafetyComponent { get; }

        internal LoginSettingsManager(SafetyComponent safetyComponent, SlotFolderManager slotFolderManager)
        {
            this._slotFolderManager = slotFolderManager;

            // Must come before LoadFile, which reads _loginFileInfo. A null location makes
            // LoadFile return null, so the settings start blank.
            this.UpdateFileInfo();
            this._slotFolderManager.SlotFolderChanged += this.OnSlotFolderManager_SlotFolderChanged;

            this._loginSettingsFile = this.LoadFile();

            this.SafetyComponent = safetyComponent;
            this.LoginSettings = new LoginSettings(safetyComponent, this._loginSettingsFile);
        }

        /// <summary>
        /// Settable by callers; Save stores whatever is held here. If it is null, LidWrapper and
        /// Username read null and Save returns false.
        /// </summary>
        internal LoginSettings LoginSettings { get; set; }

        /// <summary>
        /// Gets the current logged in user.
        /// </summary>
        internal SafetyUtilities.Wrappers.LidWrapper LidWrapper => this.LoginSettings?.LidWrapper;

        internal string Username => this.LoginSettings?.Username;

        public void Dispose()
        {
            if (this._slotFolderManager != null)
            {
                this._slotFolderManager.SlotFolderChanged -= this.OnSlotFolderManager_SlotFolderChanged;
            }
        }

        /// <summary>
        /// Returns true only when the file was written. Every failure is logged as a warning and
        /// reported as false rather than thrown.
        /// </summary>
        internal bool Save()
        {
            if (this.LoginSettings == null)
            {
                Logger.Warn("There are no login settings to save");
                return false;
            }

            Logger.Debug($"Saving login settings");

            // Ensure that the slot folder exists
            try
            {
                if (this._loginFileInfo == null)
                {
                    Logger.Warn($"Login file location is unknown");
                    return false;
                }

                DirectoryInfo slotDirectoryInfo = this._loginFileInfo.Directory;
                if (slotDirectoryInfo == null)
                {
                    Logger.Warn($"Failed to determine path of slot folder");
                    return false;
                }

                // Only the slot folder itself is created. Its parent, the drive folder, must
                // already exist or the save is abandoned.
                if (!slotDirectoryInfo.Exists)
                {
                    DirectoryInfo drive = slotDirectoryInfo.Parent;
                    if (drive == null)
                    {
                        Logger.Warn($"Failed to determine path of drive folder");
                        return false;
                    }

                    if (!drive.Exists)
                    {
                        Logger.Warn($"Drive folder does not exist: {drive.FullName}");
                        return false;
                    }

                    slotDirectoryInfo.Create();

                    // Refresh is needed because DirectoryInfo caches Exists from its first read;
                    // without it the check would still see the folder as missing.
                    slotDirectoryInfo.Refresh();
                    if (!slotDirectoryInfo.Exists)
                    {
                        Logger.Warn($"Failed to create slot folder '{slotDirectoryInfo.FullName}'");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Failed to check existence of slot folder or to create it");
                return false;
            }

            // Save .safety.xml file in the slot folder
            this._loginSettingsFile = new LoginSettingsFile(this.LoginSettings);
            // _loginSettingsFile was already replaced just above, so it holds the new settings
            // even when serialisation fails.
            try
            {
                Logger.Debug("Saving login file to '{0}'", this._loginFileInfo.FullName);
                XMLSerialization.SerializeToXml(this._loginSettingsFile, this._loginFileInfo.FullName);

                return true;
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Failed to save login file");
            }

            return false;
        }

        /// <summary>
        /// The in-memory settings are blanked first, so they end up blank even if the location is
        /// unknown or the deletion throws. A file that is already absent counts as done, with
        /// nothing logged.
        /// </summary>
        internal void Delete(SafetyComponent sc)
        {
            try
            {
                this.LoginSettings = LoginSettings.GetBlank(sc);
                this._loginSettingsFile = null;

                if (this._loginFileInfo == null)
                {
                    Logger.Warn($"Failed to delete login file because its location is unknown");
                    return;
                }

                // Refresh discards FileInfo's cached state, so the existence check sees files
                // created or removed since the location was resolved.
                this._loginFileInfo.Refresh();

                if (!this._loginFileInfo.Exists)
                {
                    return;
                }

                Logger.Debug("Deleting login file '{0}'", this._loginFileInfo.FullName);
                File.Delete(this._loginFileInfo.FullName);
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Failed to delete login file");
            }
        }

        private void UpdateFileInfo()
        {
            this._loginFileInfo = this._slotFolderManager.GetFileInfo(LoginFilename);
        }

        /// <summary>
        /// Returns null for an unknown location, a missing file, or any read or parse exception.
        /// The LoginSettings constructor treats null as blank settings.
        /// </summary>
        private LoginSettingsFile LoadFile()
        {
            try
            {
                if (this._loginFileInfo == null)
                {
                    Logger.Warn($"Failed to read login file because its location is unknown");
                    return null;
                }

                this._loginFileInfo.Refresh();

                if (!this._loginFileInfo.Exists)
                {
                    Logger.Debug(
                        "Login file does not exist, therefore blank login settings will be used");

                    return null;
                }

                Logger.Debug("Reading login file '{0}'", this._loginFileInfo.FullName);

                return XMLSerialization.DeserializeFromXml<LoginSettingsFile>(this._loginFileInfo.FullName);
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Failed to read login file");
            }

            return null;
        }

        /// <summary>
        /// Only the file location follows the new slot folder. LoginSettings is not reloaded, so a
        /// later Save writes the current settings into the new folder.
        /// </summary>
        private void OnSlotFolderManager_SlotFolderChanged(object sender, EventArgs e)
        {
            this.UpdateFileInfo();
        }
    }
}
