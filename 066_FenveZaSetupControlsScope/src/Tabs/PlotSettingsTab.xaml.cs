/*
 * Code-behind for the plot settings tab. It supplies the recording-rate choices, compression
 * labels and help texts, and it maps the selected compression index to a CompressionKind. When the
 * scope definition changes, the tab moves its ConnectionSettingsChanged subscription from the old
 * connection settings to the new ones. It also refreshes the rate limit, both at that point and
 * whenever the connection settings change. A refresh first rebuilds the limited-protocol warning
 * and then has the definition apply its recommended recording rate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Connection;
using FenveZa.Setup.Controls.Scope.Properties;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
    public partial class PlotSettingsTab : ScopeTab
    {
        /// <summary>
        /// The list position, not Item1, is what RecorderRateIndex and the recommended rate index
        /// select, so the order of entries matters.
        /// </summary>
        public ObservableCollection<System.Tuple<int, string>> RecorderRates { get; } = new ObservableCollection<System.Tuple<int, string>>
        {
            new System.Tuple<int, string>(0, SR.Every_250us),
            new System.Tuple<int, string>(2, SR.Every_500us),
            new System.Tuple<int, string>(4, SR.Every_1ms),
            new System.Tuple<int, string>(8, SR.Every_2ms),
            new System.Tuple<int, string>(16, SR.Every_4ms),
            new System.Tuple<int, string>(20, SR.Every_5ms),
            new System.Tuple<int, string>(40, SR.Every_10ms),
            new System.Tuple<int, string>(80, SR.Every_20ms),
            new System.Tuple<int, string>(120, SR.Every_30ms),
            new System.Tuple<int, string>(160, SR.Every_40ms),
            new System.Tuple<int, string>(200, SR.Every_50ms)
        };

        /// <summary>
        /// The switch in CompressionSetting reads SelectedCompressionType 0, 1 and 2 as no, 8-bit
        /// and 16-bit compression, the same order as these labels.
        /// </summary>
        public IEnumerable<string> CompressionTypes { get; } = new List<string>
        {
            SR.Uncompressed,
            SR.Compression8Bit,
            SR.Compression16Bit
        };

        private string _limitedProtocolWarning;
        public string LimitedProtocolWarning
        {
            get { return this._limitedProtocolWarning; }
            set
            {
                if (value == this._limitedProtocolWarning)
                {
                    return;
                }

                this._limitedProtocolWarning = value;
                this.OnPropertyChanged(nameof(LimitedProtocolWarning));
            }
        }

        public string RecorderRateHelp => SR.RecorderRateHelp;

        public string PointsPerChannelHelp => SR.PointsPerChannelHelp;

        public string CompressionHelp => SR.CompressionHelp;

        public CompressionKind CompressionSetting
        {
            get
            {
                var setting = CompressionKind.NoCompression;
                // Any index other than 0, 1 or 2 falls through and keeps NoCompression.
                switch (this.ScopeDefinition.SelectedCompressionType)
                {
                    case 0:
                        setting = CompressionKind.NoCompression;
                        break;
                    case 1:
                        setting = CompressionKind.Compression8Bit;
                        break;
                    case 2:
                        setting = CompressionKind.Compression16Bit;
                        break;
                }
                return setting;
            }
        }

        protected override void OnScopeDefinitionChanged(ScopeDefinition oldDefinition, ScopeDefinition newDefinition)
        {
            // Detaches from the old connection settings first, so events from a replaced
            // definition no longer refresh this tab.
            if (oldDefinition != null)
            {
                ConnectionSettings previousConnectionSettings = this.ConnectionSettingsFromDefintion(oldDefinition);
                if (previousConnectionSettings != null)
                {
                    previousConnectionSettings.ConnectionSettingsChanged -= this.ConnectionSettings_ConnectionSettingsChanged;
                }
            }
            if (newDefinition != null)
            {
                ConnectionSettings connectionSettings = this.ConnectionSettingsFromDefintion(newDefinition);
                if (connectionSettings != null)
                {
                    // The rate limit is refreshed once right away, then kept current by the event
                    // subscription.
                    this.UpdateRecorderRateLimit();
                    connectionSettings.ConnectionSettingsChanged += this.ConnectionSettings_ConnectionSettingsChanged;
                }
            }

            // The base class is notified only after the subscriptions have been moved.
            base.OnScopeDefinitionChanged(oldDefinition, newDefinition);
        }

        private ConnectionSettings ConnectionSettingsFromDefintion(ScopeDefinition scopeDefinition)
        {
            // Returns null if the definition, its tool info, its workspace drive or its settings
            // is missing.
            if (scopeDefinition?.ParentToolInfo?.WorkspaceDrive?.ConnectionSettings != null)
            {
                return scopeDefinition.ParentToolInfo.WorkspaceDrive.ConnectionSettings;
            }

            return null;
        }

        private void OnResetYAxisScaling(object sender, RoutedEventArgs e)
        {
            if (this.ScopeControl != null)
            {
                this.ScopeControl.SeriesPlotterControl.ResetYAxisScaling();
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            if (this.ScopeControl != null)
            {
                this.ScopeControl.DefaultDefinition();
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb != null)
            {
                // After any selection change, the combo box is forced back to the entry at the
                // definition's RecorderRateIndex. An index at or beyond the list count leaves the
                // selection as it is.
                int index = this.ScopeDefinition.RecorderRateIndex;
                if (this.RecorderRates.Count > index)
                {
                    cb.SelectedItem = this.RecorderRates[index];
                }
            }
        }

        private void ConnectionSettings_ConnectionSettingsChanged(object sender, System.EventArgs e)
        {
            this.UpdateRecorderRateLimit();
        }

        private void UpdateLimitedProtocolWarning()
        {
            var minRateIndex = this.ScopeDefinition.DetermineRecommendedRecordingRate();
            var connectionSettings = this.ConnectionSettingsFromDefintion(this.ScopeDefinition);

            // No warning is shown when the recommended index is 0 or lies outside the rate list.
            if (minRateIndex > 0 &&
                RecorderRates.Count > minRateIndex)
            {
                // The warning is built from the first text part, the rate label in lower case
                // without its first six characters, and the second text part.
                this.LimitedProtocolWarning = SR.LimitedProtocolWarning1 +
                    this.RecorderRates[minRateIndex].Item2.ToLowerInvariant().Substring(6) +
                    SR.LimitedProtocolWarning2;

                if (connectionSettings != null)
                {
                    Protocol protocol = connectionSettings.Protocol;
                    int baud = connectionSettings.BaudRate;

                    // The protocol name is appended whenever connection settings exist. For RTU
                    // with a positive baud rate, the rate and "Hz" are added too, so a baud of
                    // 19200 gives " 19200Hz".
                    this.LimitedProtocolWarning = this.LimitedProtocolWarning + ": " + protocol.ToString();
                    if (protocol == FenveZa.Connection.Protocol.RTU && baud > 0)
                    {
                        this.LimitedProtocolWarning = this.LimitedProtocolWarning + " " + baud.ToString()  + "Hz";
                    }
                }
            }
            else
            {
                // Clearing the warning to null covers both index 0 and an out-of-range index.
                this.LimitedProtocolWarning = null;
            }
        }

        public PlotSettingsTab()
        {
            this.InitializeComponent();
        }
        private void UpdateRecorderRateLimit()
        {
            // The warning is built before the definition applies its recommended rate.
            this.UpdateLimitedProtocolWarning();
            this.ScopeDefinition.SetRecommendedRecordingRate();
        }
    }
}
