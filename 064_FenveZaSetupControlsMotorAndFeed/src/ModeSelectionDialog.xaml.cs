using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    /// <summary>
    /// Interaction logic for ModeSelectionDialog.xaml
    /// </summary>
    public partial class ModeSelectionDialog : RibbonWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Semaphore to allow only one mode change at a time, as the device mode can't be
        /// changed while its being changed by another dialog box.
        /// </summary>
        private static readonly SemaphoreSlim modeChangeSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Possible values for the mode change state.
        /// </summary>
        enum ModeChangeState : ushort
        {
            /// <summary>
            /// Blocked means another dialog held the semaphore, so no change was attempted.
            /// </summary>
            Failed = 0,
            Success = 1,
            Blocked = 2,
        }

        bool _changingMode = false;

        private IDevice _device;

        private List<DriveModes> _validModes;

        public bool ModeChanged
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the ModeSelectionDialog
        /// </summary>
        /// <param name="device"></param>
        /// <param name="validModes"></param>
        public ModeSelectionDialog(IDevice device,List< DriveModes>validModes)
        {
            InitializeComponent();
            _device = device;
            _validModes = validModes;
            ModeChanged = false;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_device == null) return;

            this.sectionTitle.Header = Properties.Resources.ModeChangeAlertTitle;

            //Hide mode buttons who's modes aren't available for this device.
            this.openLoopButton.Visibility = _validModes.Contains(DriveModes.OpenLoop) ? Visibility.Visible : Visibility.Collapsed;
            this.rfcAButton.Visibility = _validModes.Contains(DriveModes.RfcA) ? Visibility.Visible : Visibility.Collapsed;
            this.rfcSButton.Visibility = _validModes.Contains(DriveModes.RfcS) ? Visibility.Visible : Visibility.Collapsed;
            this.regenButton.Visibility = _validModes.Contains(DriveModes.RegenFront) ? Visibility.Visible : Visibility.Collapsed;

            // Mode.Value is a long and is cast straight to DriveModes. The cast does not check
            // that the value is a defined member.
            var currentMode = (DriveModes)_device.Mode.Value;

            var modeNames = new Dictionary<DriveModes, string> {
                { DriveModes.OpenLoop, Properties.Resources.OpenLoop },
                { DriveModes.RfcA, Properties.Resources.RfcA },
                { DriveModes.RfcS, Properties.Resources.RfcS },
                { DriveModes.RegenFront,  Properties.Resources.Regen },
                { DriveModes.CombinedRegen,  Properties.Resources.Combined }
            };

            //Set button text to "Continue using X" or "Change mode to X" depending on the current mode.
            openLoopButton.Content = string.Format(currentMode == DriveModes.OpenLoop ? Properties.Resources.ContinueUsingX : Properties.Resources.ChangeModeToX, modeNames[DriveModes.OpenLoop]);
            rfcAButton.Content = string.Format(currentMode == DriveModes.RfcA ? Properties.Resources.ContinueUsingX : Properties.Resources.ChangeModeToX, modeNames[DriveModes.RfcA]);
            rfcSButton.Content = string.Format(currentMode == DriveModes.RfcS ? Properties.Resources.ContinueUsingX : Properties.Resources.ChangeModeToX, modeNames[DriveModes.RfcS]);
            regenButton.Content = string.Format(currentMode == DriveModes.RegenFront ? Properties.Resources.ContinueUsingX : Properties.Resources.ChangeModeToX, modeNames[DriveModes.RegenFront]);

            if (cancelButton.Visibility == Visibility.Visible) cancelButton.Focus();
            // Each Focus call overrides the previous one, so focus ends on the first visible
            // button in the order open loop, RFC-A, RFC-S, regen, cancel.
            if (regenButton.Visibility == Visibility.Visible) regenButton.Focus();
            if (rfcSButton.Visibility == Visibility.Visible) rfcSButton.Focus();
            if (rfcAButton.Visibility == Visibility.Visible) rfcAButton.Focus();
            if (openLoopButton.Visibility == Visibility.Visible) openLoopButton.Focus();


            // Every entry in _validModes must have a key in modeNames, otherwise the lookup throws
            // KeyNotFoundException while the dialog loads.
            var modeList = ObjectsToDescriptiveList(this._validModes.Select(mode => modeNames[mode]));
            modeChangeDescription.Content = String.Format(Properties.Resources.ModeChangeOptionsDescription, modeList);

            //Determine if the connection is ADS/TCP. If yes, show a warning that you might not be able to
            //switch to the other mode via a different connection. This is reduced to a warning becuase different
            //applications / wovedrives may have different versions installed which handle ADS devices differently, and 
            //occasionally enough things changed in this version to make sure we can't definitively say that you
            //can't switch mode outside of WDTS.
            if (_device.ValueProvider is IParameterFile paramFile)
            {
                adsWarning.Visibility = paramFile.CommsAddress.Protocol == Protocol.TwinCATADS ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (_device.ValueProvider is IConnection connection)
            {
                adsWarning.Visibility = connection.Settings.Protocol == Protocol.TwinCATADS ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Convert the list provided into a descriptive list with proper English grammar.
        /// Accepts arbitrary object lists but uses their ToString() method to get the string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listParam"></param>
        /// <returns></returns>
        private string ObjectsToDescriptiveList<T>(IEnumerable<T> listParam)
        {
            List<T> list = listParam.ToList();
            // Every item but the last two gets ", ", and the second to last gets " or". For
            // example, ["A","B"] gives "A or B", a single item gives just that item, and an empty
            // list gives an empty string.
            return string.Join(" ", list.Select((x, i) =>
                 $"{x}{(i < list.Count - 2 ? ", " : (i < list.Count - 1 ? " or" : string.Empty))}"));
        }

        /// <summary>
        /// Change the mode to the supplied mode and await the result.
        /// </summary>
        /// <param name="targetMode"></param>
        /// <returns>True if success, false otherwise.</returns>
        private async Task<bool> ChangeMode(DriveModes targetMode)
        {
            //Wait for the mode change semaphore. This allows us to continue with the regular
            //success/failure flow after the change has completed without allowing two mode changes
            //to happen at once.
            modeChangeSemaphore.Wait(TimeSpan.FromSeconds(10.5));
            
            bool result = false;
            try
            {
                //Store a flag to say that we're changing mode so that the buttons
                //can't be pressed while we change mode.
                _changingMode = true;

                // If the device is already in the target mode, nothing is written and it counts as
                // success. This is the "Continue using X" case.
                if ((DriveModes)_device.Mode.Value != targetMode)
                {
                    //Set the mode and wait for it to happen.
                    var modeFromSupportedModes = _device.Modes.Where(c => (DriveModes)c.Value == targetMode).FirstOrDefault();
                    // The target mode must be one of the device's own Modes entries. If it is not,
                    // this returns false, and the finally block still clears the flag and releases
                    // the semaphore.
                    if (modeFromSupportedModes == null) { return false; }

                    bool setModeResult = _device.SetMode(modeFromSupportedModes, _device.Region);

                    // Polling happens only when online, for at most 20 × 500 ms = 10 s. The result
                    // comes from SetMode's return value, not from whether the poll saw the new
                    // mode.
                    if (_device.OnlineState == OnlineState.Online)
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            if (_device.Mode == modeFromSupportedModes)
                            {
                                break;
                            }

                            await Task.Delay(500);
                        }
                    }

                    result = setModeResult;
                }
                else
                {
                    result = true;
                }
            }
            finally
            {
                //Reset the flag to allow changing mode again.
                _changingMode = false;

                //Release the semaphore to allow another mode change to be started.
                modeChangeSemaphore.Release();
            }
            
            return result;
        }

        /// <summary>
        /// Changes the mode to the target mode if and only if
        /// the current change mode semaphore is free and we aren't previously
        /// changing the mode.
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        private async Task<ModeChangeState> ChangeModeOnce(DriveModes mode)
        {
            //Try to lock the change mode semaphore. If we can, that means that no
            //one is trying to change mode, so we can change the mode and check the result.
            if (modeChangeSemaphore.Wait(0))
            {
                //Release and request the mode change again as we know that 
                //the mode change won't have been executed by whoever has the semaphore.
                //This allows us to ensure there's no race conditions between acquiring the
                //semaphore and executing the mode change.
                modeChangeSemaphore.Release();
                return await ChangeMode(mode) ? ModeChangeState.Success : ModeChangeState.Failed;
            }
            else
            {
                return ModeChangeState.Blocked;
            }
        }

        private async void RegenButton_Click(object sender, RoutedEventArgs e)
        {
            // _changingMode is only true while this dialog's own ChangeMode is running. A second
            // click during that time is ignored and the dialog stays open.
            if (_changingMode)
            {
                //Mode change is blocked.
                return;
            }

            var result = await ChangeModeOnce(DriveModes.RegenFront);

            // On Blocked the dialog stays open so the user can choose again once the other change
            // finishes.
            if (result != ModeChangeState.Blocked)
            {
                //If we didn't block then apply the result to the dialog result.
                //The actual mode changing is thread-safe between all open mode selection dialogs.
                this.DialogResult = (result == ModeChangeState.Success);
                // DialogResult was set on the line above, so .Value is never null here, and
                // ModeChanged mirrors it for the caller.
                ModeChanged = this.DialogResult.Value;
                this.Close();
            }

        }

        private async void RfcSButton_Click(object sender, RoutedEventArgs e)
        {
            if (_changingMode)
            {
                //Mode change is blocked
                return; 
            }

            var result = await ChangeModeOnce(DriveModes.RfcS);

            if (result != ModeChangeState.Blocked)
            {
                //If we didn't block then apply the result to the dialog result.
                //The actual mode changing is thread-safe between all open mode selection dialogs.
                this.DialogResult = (result == ModeChangeState.Success);
                ModeChanged = this.DialogResult.Value;
                this.Close();
            }

        }

        private async void RfcAButton_Click(object sender, RoutedEventArgs e)
        {
            if (_changingMode) { 
                return; //Mode change is blocked
            }

            var result = await ChangeModeOnce(DriveModes.RfcA);

            if (result != ModeChangeState.Blocked)
            {
                //If we didn't block then apply the result to the dialog result.
                //The actual mode changing is thread-safe between all open mode selection dialogs.
                this.DialogResult = (result == ModeChangeState.Success);
                ModeChanged = this.DialogResult.Value;
                this.Close();
            }
        }

        private async void OpenLoopButton_Click(object sender, RoutedEventArgs e)
        {
            if (_changingMode)
            {
                return; //Mode change is blocked
            }

            var result = await ChangeModeOnce(DriveModes.OpenLoop);

            if (result != ModeChangeState.Blocked)
            {
                //If we didn't block then apply the result to the dialog result.
                //The actual mode changing is thread-safe between all open mode selection dialogs.
                this.DialogResult = (result == ModeChangeState.Success);
                ModeChanged = this.DialogResult.Value;
                this.Close();
            }

        }

        private async void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (_changingMode)
            {
                return; //Mode change is blocked
            }
            else
            {
                // Cancel never touches the device and always reports ModeChanged as false.
                this.DialogResult = false;
                ModeChanged = false;
                this.Close();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null, Action onAfterPropertyChanged = null)
        {
            // When the value is unchanged, no event is raised, the callback is not run and false
            // is returned. The callback only ever runs after PropertyChanged.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            this.OnPropertyChanged(propertyName);
            onAfterPropertyChanged?.Invoke();
            return true;
        }
    }
}
