/*
 * Stores each channel's chart line color and the timebase trace-marks flag in an imported
 * ISettings store, and loads them back. The constructor fills the store through IoC, takes the
 * main view model's channels and timebase setup, and subscribes to their change events so each
 * edit is saved at once. Colors are stored as Win32 integers, converted between WPF media colors
 * and System.Drawing colors on the way. RestoreSettings registers every key before reading it;
 * until then the save methods skip the missing keys.
 */
namespace FenveZa.Virgo.UI.Views.Scope.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using Core;
    using ActivityShell.Application.Settings;
    using ViewModels;
    using Color = System.Drawing.Color;
    using Channel = Channels.Channel;

    /// <summary>
    /// handles the save and retrieval of the users settings for the chart lines.
    /// </summary>
    class UserSettingsManager
    {
        [Import("UserSettings", typeof(ISettings))]
        private ISettings _userSettings;
        private readonly IEnumerable<Channel> _channels;
        private readonly TimebaseSetupViewModel _timebaseSetUp;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettingsManager"/> class.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        public UserSettingsManager(MainViewModel mainViewModel)
        {
            // Must run before anything else so that _userSettings is set by composition before the
            // save and restore methods use it.
            IoC.SatisfyImports(this);
            _channels = mainViewModel.ChannelManager.Channels;
            foreach (Channel channel in _channels)
            {
                // Any single brush change makes SaveSettings rewrite every channel's color, not
                // only the sender's.
                channel.SelectedBrushChanged += OnChannel_SelectedBrushChanged;
            }
            _timebaseSetUp = mainViewModel.TimebaseSetup;
            _timebaseSetUp.TraceMarksEnableChanged += OnTimebaseSetUp_TraceMarksEnableChanged;
        }

        /// <summary>
        /// Saves the chart line color settings.
        /// </summary>
        internal void SaveSettings()
        {
            foreach (Channel channel in _channels)
            {
                SettingValue channelSetting = _userSettings.GetSetting(channel.ChartLineColorUserSettingsKey);
                // Only keys already in the store are updated, so before RestoreSettings has
                // registered them nothing is written, though Save still runs.
                if (channelSetting != null)
                {
                    Color channelColor = ConvertMediaColorToDrawingColor(channel.SelectedBrush.Color);
                    // ToWin32 packs only red, green and blue, so alpha is lost; for example,
                    // opaque red (255, 0, 0) becomes 255.
                    channelSetting.Value = ColorTranslator.ToWin32(channelColor);
                }
            }
            _userSettings.Save();
        }

        /// <summary>
        /// Saves the trace marks setting.
        /// </summary>
        internal void SaveTraceMarksSettings()
        {
            SettingValue traceMarks = _userSettings.GetSetting(_timebaseSetUp.TraceMarksUserSettingsKey);
            if (traceMarks != null)
            {
                traceMarks.Value = _timebaseSetUp.TraceMarksEnabled;
            }
            _userSettings.Save();
        }

        /// <summary>
        /// Restores the chart line color settings.
        /// </summary>
        internal void RestoreSettings()
        {
            // The current brush colors are registered under each channel key so that every key
            // exists in the store before it is read back.
            SettingsCollection settingsCollection = new SettingsCollection();
            foreach (Channel channel in _channels)
            {
                Int32 intColor = ColorTranslator.ToWin32(ConvertMediaColorToDrawingColor(channel.SelectedBrush.Color));
                SettingValue item = new SettingValue(channel.ChartLineColorUserSettingsKey, intColor);
                settingsCollection.Add(item);
            }
            _userSettings.RegisterSettings(settingsCollection);

            foreach (Channel channel in _channels)
            {
                // A read falling back to the default 0 becomes black, and FromWin32 gives full
                // alpha, so restored colors are always opaque.
                Color drawingColor = ColorTranslator.FromWin32(_userSettings.ReadInt(channel.ChartLineColorUserSettingsKey, 0));
                channel.SelectedBrush.Color = ConvertDrawingColorToMediaColor(drawingColor);
            }

            // Registers the trace-marks key with false before reading it, so the key is present
            // for the read below.
            _userSettings.RegisterSetting(new SettingValue(_timebaseSetUp.TraceMarksUserSettingsKey, false));
            SettingValue traceMarks = _userSettings.GetSetting(_timebaseSetUp.TraceMarksUserSettingsKey);
            if (traceMarks != null)
            {
                // The cast expects a Boolean value; any other stored type throws
                // InvalidCastException.
                _timebaseSetUp.TraceMarksEnabled = (Boolean)traceMarks.Value;
            }
            else
            {
                _timebaseSetUp.TraceMarksEnabled = false;
            }
        }

        private void OnChannel_SelectedBrushChanged(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void OnTimebaseSetUp_TraceMarksEnableChanged(object sender, EventArgs e)
        {
            SaveTraceMarksSettings();
        }

        /// <summary>
        /// Copies the four ARGB bytes unchanged, so this conversion and the one below lose nothing.
        /// </summary>
        private static Color ConvertMediaColorToDrawingColor(System.Windows.Media.Color mediacolor)
        {
            return Color.FromArgb(mediacolor.A, mediacolor.R, mediacolor.G, mediacolor.B);
        }

        private static System.Windows.Media.Color ConvertDrawingColorToMediaColor(Color drawingcolor)
        {
            return System.Windows.Media.Color.FromArgb(drawingcolor.A, drawingcolor.R, drawingcolor.G, drawingcolor.B);
        }
    }
}
