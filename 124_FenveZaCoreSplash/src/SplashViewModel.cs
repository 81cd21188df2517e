using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Resources;
using System.ComponentModel.Composition;
using FenveZa.Core.OEM;
using FenveZa.Core.UI;
using Strings = FenveZa.Core.SplashScreen.Strings;

namespace FenveZa.Core.Splash
{
    /// <summary>
    /// Class that handles the information to show on the SplashScreen.
    /// </summary>
    [Export(typeof(ISplashScreen))]
    public class SplashViewModel : ISplashScreen
    {
        #region Fields
        private SplashScreen _splashScreen;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the class.
        /// </summary>
        public SplashViewModel()
        {
            // Initialize the properties that are independent from OEM configuration.
            string version;
            // This is null when the process was started from unmanaged code, for example under
            // some test hosts, so the next line would throw there.
            var entryAssembly = Assembly.GetEntryAssembly();
            var customAttributes = entryAssembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
            // The informational version is preferred because it can carry prerelease and metadata
            // text. Without that attribute, the four-part assembly version is used.
            version = customAttributes.Length > 0 ? ((AssemblyInformationalVersionAttribute)customAttributes[0]).InformationalVersion : entryAssembly.GetName().Version.ToString();

            // Drops the build metadata after "+" so that "1.2.3-beta+abc" becomes "1.2.3-beta".
            // The index must be above zero, so a string that starts with "+" is left whole.
            int idx = version.IndexOf("+");
            if (idx > 0)
            {
                version = version.Substring(0, idx);
            }
            // VersionFull keeps any prerelease suffix and only loses the "+" part.
            VersionFull = version;
            var matchVersion = Regex.Match(VersionFull, @"^(\d+\.\d+\.\d+)");
            version = matchVersion.Success ? matchVersion.Groups[1].Value : entryAssembly.GetName().Version.ToString();
            // The prefix comes from the localized resources and is put in front of the three-part
            // number.
            Version = Strings.SR.VersionInitial + version;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Show the SplashScreen.
        /// </summary>
        void ISplashScreen.Show()
        {
            // The window is created on first show and built again after a hide, because hiding
            // drops the reference.
            if (this._splashScreen == null)
            {
                this._splashScreen = new SplashScreen(this);
            }
            this._splashScreen.Show();
        }

        /// <summary>
        /// Hide the SplashScreen.
        /// </summary>
        void ISplashScreen.Hide()
        {
            if (this._splashScreen != null)
            {
                this._splashScreen.Hide();
                // Clearing the reference means a later show opens a new window instead of reusing
                // the hidden one.
                this._splashScreen = null;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Application name from the OEM configuration.
        /// </summary>
        public string AppName
        {
            // Only null falls back to the default name; an empty configured name is shown as it
            // is.
            get { return OEMInfo.ApplicationName == null ? Strings.SR.SplashDefaultName : OEMInfo.ApplicationName; }
        }

        /// <summary>
        /// Gets the CompanyName from the OEM configuration.
        /// </summary>
        public string CompanyName
        {
            // No fallback here, so this can be null when the OEM configuration does not set a
            // company name.
            get { return OEMInfo.CompanyName; }
        }

        /// <summary>
        /// Gets the Copyright from the OEM configuration.
        /// </summary>
        public string Copyright
        {
            get { return OEMInfo.Copyright == null ? Strings.SR.CopyrightFallback : OEMInfo.Copyright; }
        }

        /// <summary>
        /// Gets the Image to be diplayed from the OEM configuration.
        /// </summary>
        public ImageSource Image
        {
            // This functionality is not used yet.
            get { return null; }
        }

        /// <summary>
        /// Gets the Icon to be displayed from the OEM configuration.
        /// </summary>
        public ImageSource Icon
        {
            // This functionality is not used yet.
            get { return null; }
        }

        /// <summary>
        /// Gets the SplashAlert information from the OEM configuration.
        /// Defaults to an empty string.
        /// </summary>
        public string SplashAlert
        {
            get
            {
                // An empty string is returned when the key is absent, so the splash shows no alert
                // text.
                return OEMInfo.Get("OEMSplashAlert", "");
            }
        }

        /// <summary>
        /// Gets the version number of the application. This is the version number of the actual exe file.
        /// This property returns the Major.Minor.Revision format of the version.
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Gets the full version number of the application. This is the version number of the actual exe file.
        /// This property returns the Major.Minor.Revision.Build format of the version.
        /// </summary>
        public string VersionFull { get; private set; }

        /// <summary>
        /// Gets the Build number (immutable string). E.g. 15801.4.2.
        /// </summary>
        public string BuildVersion { get; private set; }

        /// <summary>
        /// Gets the Build data (immutable string). E.g. Datetime 2014-02-25.
        /// </summary>
        public string BuildDate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether we are using a 'special' build or not.
        /// Special builds are nightly/daily builds for example.
        /// </summary>
        public bool IsSpecialBuild { get; private set; }

        /// <summary>
        /// Gets the special build text. Its only available when we are using a custom build (daily, nightly, etc).
        /// </summary>
        /// <remarks>This field could be modified after flag "IsSpecialBuild" is true.</remarks>
        public string SpecialBuildText { get; private set; }

        /// <summary>
        /// Gets any additional metadata, that could be used for special builds.
        /// At this moment its not used!
        /// </summary>
        public string BuildMetadata { get; private set; }
        #endregion
    }
}
