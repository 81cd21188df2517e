/*
 * Reads a keypad's identity, firmware, font and language-slot table over a connection and derives
 * which features the tool may use. Create identifies the device and then builds either an advanced
 * or a basic description. The basic path reads a fixed sequence of keypad parameters, gated by
 * firmware thresholds, and returns null as soon as any read fails. The resulting instance exposes
 * its slot list for selection, opens Modbus RTU connections to the keypad's slot address, and can
 * write the language slot back to 0 on older firmware before a download.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenveZa.Common.Parameters.Values;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.KeypadTool.Helpers;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Views.KeypadTool.Keypad
{
    /// <summary>
    /// The kepad info.
    /// </summary>
    public sealed class KeypadInfo
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        public static readonly System.Version MinimumFirmware = new System.Version(1, 2, 0, 8);
        public static readonly System.Version SchemaV3FirmwareThreshold = new System.Version(1, 5, 0, 0);
        public static readonly System.Version FirmwareV01020008 = new System.Version(1, 2, 0, 8);
        public static readonly System.Version FirmwareV01040004 = new System.Version(1, 4, 0, 4);
        public static readonly System.Version FirmwareV01050000 = new System.Version(1, 5, 0, 0);
        public static readonly System.Version FirmwareV2 = new System.Version(2, 0, 0, 0);

        /// <summary>
        /// The connection manager.
        /// </summary>
        private static IConnectionManager _connectionManager;

        /// <summary>
        /// Gets the connection manager.
        /// </summary>
        private IConnectionManager ConnectionManager
        {
            // Resolved from the IoC container on first use and stored in a static field, so every
            // instance shares the same manager.
            get { return _connectionManager ?? (_connectionManager = IoC.GetInstance<IConnectionManager>()); }
        }

        public bool IsAdvancedKeypad { get; private set; }

        public bool Fitted { get; private set; }

        public bool IsProgrammable
        {
            get
            {
                if( IsAdvancedKeypad )
                {
                    return true;
                }

                return FirmwareVersion >= MinimumFirmware && FirmwareVersion != FirmwareV01040004;
            }
        }

        public bool IsV2
        {
            get
            {
                if( IsAdvancedKeypad )
                {
                    return false;
                }

                return FirmwareVersion >= FirmwareV2;
            }
        }

        public int SupportedSchemaVersion { get { return FirmwareVersion < SchemaV3FirmwareThreshold ? 2 : 3; } }

        public int ActiveLanguageSlot { get; private set; }

        public System.Version FirmwareVersion { get; private set; }

        public System.Version FontVersion { get; private set; }

        public System.Version ActiveLanguageVersion { get; private set; }

        public int ActiveLanguageLcid { get; private set; }

        public int MaxLanguagesSupported { get; private set; }

        public List<LanguageInfo> LanguageItems { get; private set; }

        public KeypadLocation Location { get; private set; }

        /// <summary>
        /// Returns null when no slot is selected, including when the list is empty.
        /// </summary>
        public LanguageInfo SelectedSlotForProgramming { get { return LanguageItems.FirstOrDefault(li => li.IsSelected); } }

        public LanguageInfo CurrentKeypadLanguage { get { return ActiveLanguageSlot < 0 || ActiveLanguageSlot >= LanguageItems.Count ? null : LanguageItems[ActiveLanguageSlot]; } }

        public int SlotAddress { get { return Location == KeypadLocation.Drive ? LocalKeypadAddress : RemoteKeypadAddress; } }

        public const int LocalKeypadAddress = 32;

        public const int RemoteKeypadAddress = 16;

        public Uri ImageUri { get; private set; }

        public bool HasSupersededLanguage { get; private set; }

        public bool BluetoothRestrictionWarning { get; private set; }

        public KeypadInfo( KeypadLocation location )
        {
            Location = location;
            LanguageItems = new List<LanguageInfo>();
            // Chooses the keypad image from the location; the language list starts empty and is
            // filled only by CreateBasicKeypad.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri( Location == KeypadLocation.Drive ? "/Images/keypad_local.png" : "/Images/keypad_remote.png" );
        }

        /// <summary>
        /// Returns null when the drive does not provide connection settings. The caller owns the
        /// returned connection and must terminate it.
        /// </summary>
        public IConnection GetConnection( IDevice drive )
        {
            IConnectionSettingsProvider csp = drive as IConnectionSettingsProvider;
            if( csp == null )
            {
                return null;
            }

            int addr = Location == KeypadLocation.Drive ? LocalKeypadAddress : RemoteKeypadAddress;
            // Copies the drive's settings and keeps the drive's address, but targets the keypad's
            // slot address (32 on the drive, 16 remote) over Modbus RTU.
            ConnectionSettings settings = new ConnectionSettings( csp.Settings, new CommsAddress( csp.Settings.Address, addr ) ) { TargetCommsProtocol = TargetCommsProtocol.ModbusRtu };
            return ConnectionManager.GetConnection( settings, InitialConnectionState.Connect, ConnectionOptions.Background );
        }

        public static KeypadInfo Create( KeypadLocation location, IConnection connection )
        {
            // Identification must run first, because the OptionId checked below comes from it.
            connection.Identify( connection );
            if( connection.DeviceIdentification.OptionId == 998 ) // Advanced Keypad
            {
                return CreateAdvancedKeypad( location, connection );
            }

            return CreateBasicKeypad( location, connection );
        }

        private static KeypadInfo CreateAdvancedKeypad( KeypadLocation location, IConnection connection )
        {
            KeypadInfo ki = new KeypadInfo( location );
            ki.IsAdvancedKeypad = true;
            ki.Fitted = true;

            // Only the firmware version is read; the language fields stay at their defaults.
            // Returns null when that read fails.
            PValue v = connection.RawReadValueProvider.GetValueRaw( 5, 0 );
            if (!v.StatusOk)
            {
                return null;
            }

            ki.FirmwareVersion = VersionHelpers.ValueToVersion(v);
            // The warning is set whenever the connection address is not a Bluetooth address.
            ki.BluetoothRestrictionWarning = !connection.Settings.Address.IsBluetoothAddress;

            return ki;
        }

        private static KeypadInfo CreateBasicKeypad( KeypadLocation location, IConnection connection )
        {
            KeypadInfo ki = new KeypadInfo( location );
            ki.IsAdvancedKeypad = false;

            IValueProviderRawRead vp = connection.RawReadValueProvider;

            PValue v = vp.GetValueRaw( 0, (int)KeypadParameters.Version );
            if( !v.StatusOk ) { return null; }
            ki.Fitted = true;
            ki.FirmwareVersion = VersionHelpers.ValueToVersion( v );

            if( ki.FirmwareVersion == FirmwareV01040004)
            {
                Log.Info( "Keypad V1.4.0.4 detected - it is not supported." );
                // Returns with Fitted and FirmwareVersion set but with no language slots, so
                // IsProgrammable is false and CurrentKeypadLanguage is null.
                return ki;
            }

            v = vp.GetValueRaw( 0, (int)KeypadParameters.CurrentLanguageSlot );
            if( !v.StatusOk ) { return null; }
            ki.ActiveLanguageSlot = v.AsInt;

            if( ki.FirmwareVersion < FirmwareV01040004 )
            {
                ki.ActiveLanguageVersion = VersionHelpers.VersionZero;
            }
            else
            {
                v = vp.GetValueRaw( 0, (int)KeypadParameters.SelectedLanguageVersion );
                if( !v.StatusOk ) { return null; }
                ki.ActiveLanguageVersion = VersionHelpers.ValueToVersion( v );
            }

            if( ki.FirmwareVersion < FirmwareV01050000 )
            {
                ki.FontVersion = VersionHelpers.VersionZero;
            }
            else
            {
                v = vp.GetValueRaw( 0, (int)KeypadParameters.FontVersion );
                if( !v.StatusOk ) { return null; }
                ki.FontVersion = VersionHelpers.ValueToVersion( v );
            }

            v = vp.GetValueRaw( 0, (int)KeypadParameters.ActiveLanguageCode ); // Current active language LCID.
            if( !v.StatusOk ) { return null; }
            ki.ActiveLanguageLcid = v.AsInt;

            v = vp.GetValueRaw( 0, (int)KeypadParameters.MaxLanguagesSupported );
            if( !v.StatusOk ) { return null; }
            ki.MaxLanguagesSupported = v.AsInt;

            Log.Info( "Keypad detected. Firmware={0}, NumSlots={5}, FontVer={1}, ActiveLanguage: Slot={2}, LCID={3}, Ver={4}", ki.FirmwareVersion, ki.FontVersion, ki.ActiveLanguageSlot, ki.ActiveLanguageLcid, ki.ActiveLanguageVersion, ki.MaxLanguagesSupported );

            // Holds the highest version seen for each LCID, so that older copies of a language in
            // other slots can be marked as superseded.
            Dictionary<int, System.Version> maxLanguageVersions = new Dictionary<int, System.Version>();
            for( int i = 0; i < ki.MaxLanguagesSupported; i++ )
            {
                LanguageInfo li = new LanguageInfo( i );

                // Slot i's LCID is at parameter 100+i and its version at 110+i.
                v = vp.GetValueRaw( 0, (int)KeypadParameters.LanguageSlotLcidStart + i );
                if( !v.StatusOk ) { return null; }
                li.LCID = v.AsInt;
                // An LCID of zero or less marks the slot as empty.
                li.InUse = li.LCID > 0;
                li.IsAvailable = i > 0 || ki.FirmwareVersion == FirmwareV01020008;
                li.IsProgrammable = li.IsAvailable;

                if( li.InUse )
                {
                    if( ki.FirmwareVersion < FirmwareV01040004 )
                    {
                        li.Version = VersionHelpers.VersionZero;
                    }
                    else
                    {
                        v = vp.GetValueRaw( 0, (int)KeypadParameters.LanguageSlotVersion + i );
                        if( !v.StatusOk ) { return null; }
                        li.Version = VersionHelpers.ValueToVersion( (PValue)v.AsInt);
                        if( !maxLanguageVersions.ContainsKey( li.LCID ) )
                        {
                            maxLanguageVersions.Add( li.LCID, li.Version );
                        }
                        else if( li.Version > maxLanguageVersions[li.LCID] )
                        {
                            maxLanguageVersions[li.LCID] = li.Version;
                        }
                    }

                    try
                    {
                        // An LCID that .NET does not know leaves Culture null and gives the slot a
                        // fixed "unknown" name.
                        li.Culture = new CultureInfo( li.LCID );
                    }
                    catch( CultureNotFoundException )
                    {
                        li.Name = Strings.SR.UnknownCulture;
                    }
                }
                else
                {
                    li.Name = Strings.SR.EmptyLanguageSlot;
                    li.Version = VersionHelpers.VersionZero;
                }

                ki.LanguageItems.Add( li );
            }

            if( maxLanguageVersions.Count <= 0)
            {
                return ki;
            }

            foreach (LanguageInfo li in ki.LanguageItems.Where(li => li.InUse && li.Version < maxLanguageVersions[li.LCID]))
            {
                ki.HasSupersededLanguage = li.IsSuperseded = true;
            }

            return ki;
        }

        /// <summary>
        /// Ensures Keypad is in suitable state to receive a new firmware.
        /// </summary>
        /// <param name="drive">
        /// Drive device - must support IConnectionSettingsProvider.
        /// </param>
        /// <param name="connection">
        /// Optional existing connection object to the Keypad. If not supplied, new connection will be created and terminated when done.
        /// </param>
        /// <returns>
        /// True if completed successfully, false if not.
        /// </returns>
        public bool PrepareKeypadForDownload( IDevice drive, IConnection connection = null )
        {
            if( FirmwareVersion >= FirmwareV01050000 )
            {
                return true;
            }

            IConnection c = connection ?? GetConnection( drive );
            if( c == null )
            {
                return false;
            }

            // Writes 0 to the current language slot parameter. A connection opened here is
            // terminated afterwards; a supplied connection is left open.
            ValueStatus status = c.SetValue( (int)KeypadParameters.CurrentLanguageSlot, 0, (PValue)0m );
            if( connection == null )
            {
                c.Terminate();
            }

            // Succeeds only when the write reports WriteOK.
            return status == ValueStatus.WriteOK;
        }

        public static string GetDeviceStringsPathForSlot(int slot)
        {
            // Slot 3 gives "/lang3strdb"; the invariant culture keeps the digits independent of
            // the user's locale.
            return "/lang" + slot.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "strdb";
        }

        public override string ToString()
        {
            // Two lines: keypad type, then location.
            return (IsAdvancedKeypad ? Strings.SR.AdvancedKeypad : Strings.SR.BasicKeypad) + "\n" + (Location == KeypadLocation.Drive ? Strings.SR.LocalKeypadName : Strings.SR.RemoteKeypadName);
        }

        #region Internal enums

        /// <summary>
        /// Keypad parameter numbers read with GetValueRaw(0, n). LanguageSlotLcidStart and
        /// LanguageSlotVersion are base numbers, offset by the slot index.
        /// </summary>
        private enum KeypadParameters
        {
            CurrentLanguageSlot = 0,
            ShowUnits = 1,
            BacklightLevel = 2,
            RtcDate = 3,
            RtcTime = 4,
            ShowNumericalValues = 5,
            Version = 6,
            SelectedLanguageVersion = 7,
            FontVersion = 8,
            TestParameter = 95,
            PowerUpWithLanguageSelection = 96,
            DeleteFirmwareInSerialFlash = 97,
            ActiveLanguageCode = 98,
            MaxLanguagesSupported = 99,
            LanguageSlotLcidStart = 100,
            LanguageSlotVersion = 110,
        }

        #endregion Internal enums
    }
}
