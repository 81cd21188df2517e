/*
 * WPF code-behind for a ramp settings page with nine tabs (eight ramps plus a jog ramp), where a
 * single graphic control is moved into whichever tab is selected: Rc1 for linear ramps, Src1 for
 * single-rate S-ramps, Src2 for four-rate S-ramps and Src3 for percentage mode. The view model
 * arrives through DataContextChanged and must be in place before Loaded fires, because most
 * handlers read _vm without a null check. On load, the stored RampsEnable, SrampEnable and
 * SrampModeInt values choose the radio button and the graphic. After that, the linear and S-ramp
 * radio buttons, the mode combo and the tab selection copy the visible control's rates into the
 * view model before another control is shown. _currentTabSelection and _currentSrampMode remember
 * the tab and mode being left, so edits are saved against them rather than against the new
 * selection.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel.Composition;
using FenveZa.Parameters.Values;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Strings;
using FenveZa.Virgo.UI.Views.GT8.Ramps.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Ramps.RampControl;
using FenveZa.Virgo.UI.Views.GT8.Ramps.SrampControl;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Sramp4RateControl;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.Views
{
    public partial class RampsView : UserControl
    {
        #region Public Fields

        /// <summary>
        /// The four graphic controls are created once and reused across all tabs; ShowGraphic and
        /// DisplaySrampMode detach them from every tab item before attaching one, since a WPF
        /// element can have only one parent at a time.
        /// </summary>
        public RampControl.RampControl Rc1 = new RampControl.RampControl();
        public SrampControl.SrampControl Src1 = new SrampControl.SrampControl();
        public Sramp4RateControl.Sramp4RateControl Src2 = new Sramp4RateControl.Sramp4RateControl();
        /// <summary>
        /// Shown in place of a graph when the S-ramp mode is Percentage; no rates are pushed into
        /// it.
        /// </summary>
        public EmptyView.EmptyControl Src3 = new EmptyView.EmptyControl();
      
        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Set only by OnRampsViewDataContextChanged when the new DataContext is a RampsViewModel;
        /// it stays null until then.
        /// </summary>
        RampsViewModel _vm;

        // Cache last selected tab selection and in ramp mode
        int _currentTabSelection = -1;// current tab selection
        /// <summary>
        /// -1 means no S-ramp mode has been chosen in this view yet, so
        /// OnSrampModesSelectionChanged has no previous control to copy rates from.
        /// </summary>
        int _currentSrampMode = -1;// current in ramp mode

        /// <summary>
        /// True only for the RfcA and RfcS drive modes; it decides whether the No Ramp option is
        /// shown and whether RampsEnable is written by the radio button handlers.
        /// </summary>
        bool _canDisableRamps;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Builds the XAML tree, hides the S-ramp mode panel, and subscribes to DataContextChanged
        /// so the view model can be captured when it is assigned.
        /// </summary>
        public RampsView()
        {
            InitializeComponent();
            // spModes starts collapsed; nothing in this class makes it visible again.
            spModes.Visibility = Visibility.Collapsed;
            
            //Set graphics border and background properties
            Rc1.Background = Brushes.Transparent;
            Rc1.BorderBrush = Brushes.DarkBlue;
            // With zero thickness the DarkBlue border brush is not drawn, and the transparent
            // background lets the tab's background show through each graphic.
            Rc1.BorderThickness = new Thickness(0.0);
            Src1.Background = Brushes.Transparent;
            Src1.BorderBrush = Brushes.DarkBlue;
            Src1.BorderThickness = new Thickness(0.0);
            Src2.Background = Brushes.Transparent;
            Src2.BorderBrush = Brushes.DarkBlue;
            Src2.BorderThickness = new Thickness(0.0);
            Src3.Background = Brushes.Transparent;
            Src3.BorderBrush = Brushes.DarkBlue;
            Src3.BorderThickness = new Thickness(0.0);


            // The view model is not known at construction, so it is collected from this event
            // rather than read in the constructor.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnRampsViewDataContextChanged);
        }

        /// <summary>
        /// A DataContext of any other type is ignored, and _vm keeps its earlier value. Only Rc1
        /// and Src1 receive the view model here; Src2 and Src3 are filled with values later by
        /// DisplaySrampMode.
        /// </summary>
        void OnRampsViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is RampsViewModel)
            {
                _vm = e.NewValue as RampsViewModel;
              
                //Notify RampView of the vm
                Rc1.Vm = _vm;
                Src1.Vm = _vm;
            }
        }

        #endregion Public Constructors

        #region Public Enums

        /// <summary>
        /// The ordinal values 0 to 8 match the tab indices handled by ShowGraphic and
        /// DisplaySrampMode, where 8 is the jog tab.
        /// </summary>
        public enum RampTabTypes
        {
            Ramp1Tab, Ramp2Tab, Ramp3Tab, Ramp4Tab, Ramp5Tab, Ramp6Tab, Ramp7Tab, Ramp8Tab, RampJogTab
        }

        /// <summary>
        /// The values 0, 1 and 2 are compared with _vm.SrampModeInt and with the selected index of
        /// cbSRampModes, so the combo items must keep this order.
        /// </summary>
        public enum SrampModeTypes
        {
            SingleMaxRate, Percentage, FourMaxRates
        }

        public enum ConfigTypes
        {
            RampType, SrampType, Sramp4Type
        }

        #endregion 

        #region Private Methods

        /// <summary>
        /// Restores the saved ramp configuration when the control loads. The order is: set the
        /// number formats, cache the tab, decide whether No Ramp is allowed, make sure RampsEnable
        /// exists, then choose No Ramp, linear or one of the S-ramp modes from the stored values.
        /// Any exception is caught and discarded, so a failure leaves the view in whatever state it
        /// had reached.
        /// </summary>
        private void OnRampsControlLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hide the percentage panel for current release
                SrampPercentPanel.Visibility = Visibility.Hidden;

                //Determine whether to use 1 or 3 decimal places
                if (_vm.DriveMode == DriveModes.OpenLoop)
                {
                    // Open loop shows one decimal place and other drive modes show three; for
                    // example, 12.3456 is displayed as "12.3" or as "12.346".
                    ebMaxAccelRate.Format = "F1";
                    ebSrampPercent.Format = "F1";
                    ebMaxRate1.Format = "F1";
                    ebMaxRate2.Format = "F1";
                    ebMaxRate3.Format = "F1";
                    ebMaxRate4.Format = "F1";
                    Rc1.accelRate.Format = "F1";
                    Rc1.decelRate.Format = "F1";
                    Src1.accelRate.Format = "F1";
                    Src1.decelRate.Format = "F1";
                    Src2.accelRate.Format = "F1";
                    Src2.decelRate.Format = "F1";
                }
                else
                {
                    ebMaxAccelRate.Format = "F3";
                    ebSrampPercent.Format = "F3";
                    ebMaxRate1.Format = "F3";
                    ebMaxRate2.Format = "F3";
                    ebMaxRate3.Format = "F3";
                    ebMaxRate4.Format = "F3";
                    Rc1.accelRate.Format = "F3";
                    Rc1.decelRate.Format = "F3";
                    Src1.accelRate.Format = "F3";
                    Src1.decelRate.Format = "F3";
                    Src2.accelRate.Format = "F3";
                    Src2.decelRate.Format = "F3";
                }

                // Cache current tab selection
                _currentTabSelection = rctabs.SelectedIndex;

                // Closed-loop RFC modes are the only ones where ramps may be turned off entirely.
                DriveModes selectedMode = _vm.DriveMode;
                _canDisableRamps = selectedMode == DriveModes.RfcA || selectedMode == DriveModes.RfcS;

                // Show 'No Ramp' only where ramps can be disabled
                rdoRampTypeNone.Visibility = _canDisableRamps ? Visibility.Visible : Visibility.Collapsed;

                // If no parameter was created before, create one.
                if (_vm.RampsEnable == null)
                    _vm.RampsEnable =
                        new RampsParameterVm(2, 2, _vm.ViewDevice);

                // Determine if 'No Ramp' was selected for current view
                if (_canDisableRamps && _vm.RampsEnable.Value == 0M)
                {
                    // Checking this radio button also raises OnNoRampsRadioButtonChecked, which
                    // writes 0 back to RampsEnable.
                    rdoRampTypeNone.IsChecked = true;
                    gridSettings.Visibility = Visibility.Collapsed;
                }
                // Determine if linear ramp was selected
                else if (_vm.SrampEnable.Value == 0M)
                {
                    gridSettings.Visibility = Visibility.Visible;
                    rdoRampTypeLinear.IsChecked = true;
                    // Places Rc1 in the cached tab. If the tab index is -1 or above 8, no tab item
                    // receives the graphic.
                    ShowGraphic(_currentTabSelection, 0);
                    _vm.SetRampView(this);
                    Rc1.Visibility = Visibility.Visible;
                    Src1.Visibility = Visibility.Hidden;
                    Src2.Visibility = Visibility.Hidden;
                    Src3.Visibility = Visibility.Hidden;
                    Rc1.DrawCanvas();
                }
                else
                {
                    gridSettings.Visibility = Visibility.Visible;
                    rdoRampTypeS.IsChecked = true;

                    // Branch to 4 Time Rate S-Ramp
                    if (_vm.SrampModeInt == (int)SrampModeTypes.FourMaxRates)
                    {
                        _vm.SetRampView(this);
                        Rc1.Visibility = Visibility.Hidden;
                        Src1.Visibility = Visibility.Hidden;
                        Src2.Visibility = Visibility.Visible;
                        Src3.Visibility = Visibility.Hidden;
                        // RateUnits must be set before Initialize so the four-rate graph is built
                        // in the selected units.
                        Src2.RateUnits = (int)_vm.RateUnitsIndex.Value;
                        Src2.Initialize();
                    }
                    // Branch to Percentage S-Ramp
                    else if (_vm.SrampModeInt == (int)SrampModeTypes.Percentage)
                    {
                        _vm.SetRampView(this);
                        Rc1.Visibility = Visibility.Hidden;
                        Src1.Visibility = Visibility.Hidden;
                        Src2.Visibility = Visibility.Hidden;
                        Src3.Visibility = Visibility.Visible;
                    }
                    // Handle single rate S-Ramp
                    else
                    {
                        // Any mode value other than Percentage or FourMaxRates ends up here and is
                        // then normalised to 0 (SingleMaxRate) below.
                        _vm.SetRampView(this);
                        Rc1.Visibility = Visibility.Hidden;
                        Src1.Visibility = Visibility.Visible;
                        Src2.Visibility = Visibility.Hidden;
                        Src3.Visibility = Visibility.Hidden;

                        Src1.RateUnits = (int)_vm.RateUnitsIndex.Value;
                        Src1.Initialize();
                        // Limit in the chosen rate units. For unit index 0 the limit is 3200;
                        // otherwise it is scaled by the maximum reference, for example MaxRef 1500
                        // gives 3200 × 1500 / 100 = 48000.
                        _vm.AccelRateMax = _vm.RateUnitsIndex.Value == 0.0M? 3200.0 : 3200.0 * _vm.MaxRef / 100.0;
                        _vm.DecelRateMax = _vm.RateUnitsIndex.Value == 0.0M? 3200.0 : 3200.0 * _vm.MaxRef / 100.0;
                        _vm.SrampModeInt = 0;
                        // Puts Src1 into the current tab and reloads its rates, limits and time
                        // labels from the view model.
                        DisplaySrampMode(_vm.SrampModeInt);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tab Selection Changed/Tab Index Changed
        /// 
        /// Trigger a graphics update
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRctabsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sequence matters here. UpdateVmData saves the edits of the tab being left,
            // because _currentTabSelection still holds the old index. Only after that is the index
            // updated and RestoreRates called to load the new tab's rates. Swapping these steps
            // would store the old tab's edits under the new tab.
            try
            {
                //Update to current ramp tab
                _vm.RampTab = rctabs.SelectedIndex + 1;

                //Update current rate, tab
                UpdateVmData();
                _currentTabSelection = rctabs.SelectedIndex;
                _vm.RestoreRates(_currentTabSelection);

                //Linear Ramp
                if (_vm.SrampEnable.Value == 0M)
                {
                    ShowGraphic(_currentTabSelection, 0);

                    // Update Ramp Title
                    if (_currentTabSelection < 8)
                    {
                        // Tabs 0 to 7 are titled with their 1-based number (index 2 gives the
                        // RampTitle text followed by "3"); index 8 uses the jog title.
                        Rc1.RampTitle = SR.RampTitle + (_currentTabSelection + 1).ToString();
                    }
                    else
                    {
                        Rc1.RampTitle = SR.JogRampTitle;
                    }

                    // Pushes the rates just restored for the new tab into Rc1's edit boxes before
                    // redrawing.
                    Rc1.accelRate.Value = _vm.AccelerationRate;
                    Rc1.decelRate.Value = _vm.DecelerationRate;
                    Rc1.DriveMode = _vm.DriveMode;
                    Rc1.RateUnits = (int)_vm.RateUnitsIndex.Value;
                    Rc1.DrawCanvas();
                }
                else
                {
                    // DisplaySrampMode repeats the tab placement, title and rate loading for
                    // whichever S-ramp control the stored mode selects.
                    DisplaySrampMode(_vm.SrampModeInt);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only hides the settings grid and clears RampsEnable; SrampEnable and the rates are kept,
        /// so choosing Linear or S-ramp again restores the earlier type's values.
        /// </summary>
        private void OnNoRampsRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            gridSettings.Visibility = Visibility.Collapsed;
            _vm.RampsEnable.Value = 0.0M;
        }

        /// <summary>
        /// Switching to S-ramp copies Rc1's rates and limits into the view model first, so the
        /// S-ramp control starts with the values that were being edited on the linear graph.
        /// </summary>
        private void OnSrampRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            gridSettings.Visibility = Visibility.Visible;

            // RampsEnable is written only in the drive modes where No Ramp can be chosen.
            if (_canDisableRamps)
            {
                _vm.RampsEnable.Value = 1.0M;
            }

            _vm.AccelerationRate = Rc1.AccelRate;
            _vm.AccelRateMax = (double)Rc1.AccelRateMax;
            _vm.DecelerationRate = Rc1.DecelRate;
            _vm.DecelRateMax = (double)Rc1.DecelRateMax;

            DisplaySrampMode(_vm.SrampModeInt);

            _vm.SrampEnable.Value = true;

            // Switching from Linear Ramp starts in the single rate S-Ramp mode
            _currentSrampMode = 0;
            _vm.SrampModeInt = _currentSrampMode;
            _vm.SrampEnable.Value = true;

            // Force sramp control to update view
            DisplaySrampMode(_currentSrampMode);
        }

        /// <summary>
        /// Switching to linear copies the rates from whichever S-ramp control was active (Src2 for
        /// four rates, otherwise Src1) into the view model, then shows Rc1 with those rates.
        /// </summary>
        private void OnLinearRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            gridSettings.Visibility = Visibility.Visible;
            if (_canDisableRamps)
            {
                _vm.RampsEnable.Value = 1.0M;
            }

            if (_vm.SrampModeInt == (int)SrampModeTypes.FourMaxRates)
            {
                _vm.AccelerationRate = Src2.AccelRate;
                _vm.DecelerationRate = Src2.DecelRate;
            }
            else
            {
                _vm.AccelerationRate = Src1.AccelRate;
                _vm.DecelerationRate = Src1.DecelRate;
            }

            ShowGraphic(_currentTabSelection, 0);
            _vm.SetRampView(this);
            Rc1.Visibility = Visibility.Visible;
            Src1.Visibility = Visibility.Hidden;
            Src2.Visibility = Visibility.Hidden;
            Src3.Visibility = Visibility.Hidden;

            Rc1.accelRate.Value = _vm.AccelerationRate;
            Rc1.decelRate.Value = _vm.DecelerationRate;
            Rc1.DrawCanvas();

            // SrampEnable is cleared after Rc1 is drawn. UpdateVmData and the tab and unit
            // handlers read this flag to decide which control holds the current rates.
            _vm.SrampEnable.Value = false;

            //Close the Sramp 4 ratercontrol dialog if it is open
            if (Src2.AccelControlDlg != null)
            {
                if (Src2.AccelControlDlg.IsVisible)
                    Src2.AccelControlDlg.Close();
            }
            if (Src2.DecelControlDlg != null)
            {
                if (Src2.DecelControlDlg.IsVisible)
                    Src2.DecelControlDlg.Close();
            }
        }

        /// <summary>
        /// Runs when the S-ramp mode combo changes. Rates are copied from the control of the mode
        /// being left, which _currentSrampMode still holds, before the new index is stored. While
        /// _currentSrampMode is -1 nothing is copied.
        /// </summary>
        private void OnSrampModesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            if (_currentSrampMode == (int)SrampModeTypes.FourMaxRates)
            {
                _vm.AccelerationRate = Src2.AccelRate;
                _vm.DecelerationRate = Src2.DecelRate;
            }
            else if (_currentSrampMode != -1)
            {
                _vm.AccelerationRate = Src1.AccelRate;
                _vm.DecelerationRate = Src1.DecelRate;
            }


            //Close the Sramp 4 ratercontrol dialog if it is open
            if (Src2.AccelControlDlg != null)
            {
                if (Src2.AccelControlDlg.IsVisible)
                    Src2.AccelControlDlg.Close();
            }
            if (Src2.DecelControlDlg != null)
            {
                if (Src2.DecelControlDlg.IsVisible)
                    Src2.DecelControlDlg.Close();
            }

            // The combo's selected index is used directly as a SrampModeTypes value.
            _currentSrampMode = cbSRampModes.SelectedIndex;
            _vm.SrampModeInt = _currentSrampMode;
            DisplaySrampMode(_currentSrampMode);
        }

        /// <summary>
        /// Re-reads the current tab's rates from the view model after the rate-unit setting
        /// changes, then relabels every maximum-rate box and redraws whichever graphic is active.
        /// </summary>
        private void OnRateUnitsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _currentTabSelection = rctabs.SelectedIndex;//Reset ramp rate values to match settings. 
            _vm.RestoreRates(_currentTabSelection);

            if (_vm.DriveMode == DriveModes.OpenLoop)
            {
                // Unit index 0 selects AccUnits1 in open loop or AccUnits3 otherwise; any other
                // index selects AccUnits5 or AccUnits6.
                MaxUnits.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits1 : SR.AccUnits5;
                Max1Units.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits1 : SR.AccUnits5;
                Max2Units.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits1 : SR.AccUnits5;
                Max3Units.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits1 : SR.AccUnits5;
                Max4Units.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits1 : SR.AccUnits5;
            }
            else
            {
                MaxUnits.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits3 : SR.AccUnits6;
                Max1Units.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits3 : SR.AccUnits6;
                Max2Units.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits3 : SR.AccUnits6;
                Max3Units.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits3 : SR.AccUnits6;
                Max4Units.Content = _vm.RateUnitsIndex.Value == 0.0M ? SR.AccUnits3 : SR.AccUnits6;
            }

            //Linear Ramp
            if (_vm.SrampEnable.Value == 0M)
            {
                ShowGraphic(_currentTabSelection, 0);
                Rc1.accelRate.Value = _vm.AccelerationRate;
                Rc1.decelRate.Value = _vm.DecelerationRate;
                Rc1.DriveMode = _vm.DriveMode;
                Rc1.RateUnits = (int)_vm.RateUnitsIndex.Value;
                Rc1.DrawCanvas();
            }
            else
            {
                DisplaySrampMode(_vm.SrampModeInt);
            }
        }

        /// <summary>
        /// Handles edits to the single max-rate box. It updates Src1 and recalculates the two time
        /// labels without a full redraw.
        /// </summary>
        private void OnEbMaxAccelRateValueChanged(object sender, EventArgs args)
        {
            if (Src1 == null)
                return;

            // The 'as' cast assumes the event comes from a DoubleEditBox; an empty box gives a
            // null Value, and then nothing is changed.
            var box = sender as QuaneniaSoftware.Windows.Controls.Editors.DoubleEditBox;
            double? value = box.Value;

            if (value.HasValue)
            {
                Src1.MaxAccelRate = value.Value;
                // Each time is the max rate divided by the ramp rate, for example 2.0 / 4.0 gives
                // "0.500 s". A ramp rate of 0 produces a double infinity rather than an exception.
                Src1.srAcctime.Text = (Src1.MaxAccelRate / Src1.AccelRate).ToString("F3") + " s";
                Src1.srDectime.Text = (Src1.MaxAccelRate / Src1.DecelRate).ToString("F3") + " s";
            }
        }

        /// <summary>
        /// The four max-rate boxes share the same pattern: store the value in Src2, write it to the
        /// matching view-model parameter, then redraw. The parameter must be written first, because
        /// DisplaySrampMode reloads Src2.MaxAccelRate1–4 from MaxRate1Par–MaxRate4Par and would
        /// otherwise restore the old value.
        /// </summary>
        private void OnEbMaxAccelRate1ValueChanged(object sender, EventArgs args)
        {
            // Do nothing if Src isn't ready
            if (Src2 == null)
                return;

            var box = sender as QuaneniaSoftware.Windows.Controls.Editors.DoubleEditBox;
            double? value = box.Value;

            // Update Ramp Parameter and Src4 Control
            if (value.HasValue)
            {
                Src2.MaxAccelRate1 = value.Value;
                _vm.MaxRate1Par.DoubleValue = Src2.MaxAccelRate1;
                // Redraws using the stored mode; if that mode is not FourMaxRates, this shows Src1
                // instead of Src2.
                DisplaySrampMode(_vm.SrampModeInt);
            }
        }

        /// <summary>
        /// Same as the rate 1 handler, but for MaxRate2Par.
        /// </summary>
        private void OnEbMaxAccelRate2ValueChanged(object sender, EventArgs args)
        {
            // Do nothing if Src isn't ready
            if (Src2 == null)
                return;

            var box = sender as QuaneniaSoftware.Windows.Controls.Editors.DoubleEditBox;
            double? value = box.Value;

            // Update Ramp Parameter and Sram4 Control
            if (value.HasValue)
            {
                Src2.MaxAccelRate2 = value.Value;
                _vm.MaxRate2Par.DoubleValue = Src2.MaxAccelRate2;
                DisplaySrampMode(_vm.SrampModeInt);
            }
        }

        /// <summary>
        /// Same as the rate 1 handler, but for MaxRate3Par.
        /// </summary>
        private void OnEbMaxAccelRate3ValueChanged(object sender, EventArgs args)
        {
            // Do nothing if Src isn't ready
            if (Src2 == null)
                return;

            var box = sender as QuaneniaSoftware.Windows.Controls.Editors.DoubleEditBox;
            double? value = box.Value;

            // Update Ramp Parameter and Src4 Control
            if (value.HasValue)
            {
                Src2.MaxAccelRate3 = value.Value;
                _vm.MaxRate3Par.DoubleValue = Src2.MaxAccelRate3;
                DisplaySrampMode(_vm.SrampModeInt);
            }
        }

        /// <summary>
        /// Same as the rate 1 handler, but for MaxRate4Par.
        /// </summary>
        private void OnEbMaxAccelRate4ValueChanged(object sender, EventArgs args)
        {
            // Do nothing if Src isn't ready
            if (Src2 == null)
                return;

            var box = sender as QuaneniaSoftware.Windows.Controls.Editors.DoubleEditBox;
            double? value = box.Value;

            // Update Ramp Parameter and Src4 Control
            if (value.HasValue)
            {
                Src2.MaxAccelRate4 = value.Value;
                _vm.MaxRate4Par.DoubleValue = Src2.MaxAccelRate4;
                DisplaySrampMode(_vm.SrampModeInt);
            }
        }

        /// <summary>
        /// Close Rate Control Dialog if it opened when we lose view 
        /// 
        /// Caused by accelRamp and decelRamp controls being childs of parent 
        /// panel and not of RampsView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRampsControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Nothing is done when the view becomes visible again; the dialogs are only closed on
            // hiding, and the IsVisible check avoids closing one that is already hidden.
            if (!this.IsVisible)
            {
                if (Src2.AccelControlDlg != null)
                {
                    if (Src2.AccelControlDlg.IsVisible)
                        Src2.AccelControlDlg.Close();
                }
                if (Src2.DecelControlDlg != null)
                {
                    if (Src2.DecelControlDlg.IsVisible)
                        Src2.DecelControlDlg.Close();
                }
            }
        }

        /// <summary>
        /// Find graphic at tab position and show
        /// </summary>
        /// <param name="type">0-Rc1, 1-Src1, 2-Src2</param>
        private void ShowGraphic(int tab, int type)
        {
            // All nine tab items are emptied first, so the graphic is detached from the tab it was
            // in before being attached to the new one.
            ti1.Content = null;
            ti2.Content = null;
            ti3.Content = null;
            ti4.Content = null;
            ti5.Content = null;
            ti6.Content = null;
            ti7.Content = null;
            ti8.Content = null;
            tij.Content = null;

            switch (tab)
            {
                case 0:
                    // type 0 gives Rc1, type 1 gives Src1 and any other value gives Src2. A tab
                    // outside 0 to 8 leaves every tab empty.
                    ti1.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
                case 1:
                    ti2.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
                case 2:
                    ti3.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
                case 3:
                    ti4.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
                case 4:
                    ti5.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
                case 5:
                    ti6.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
                case 6:
                    ti7.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
                case 7:
                    ti8.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
                case 8:
                    tij.Content = (type == 0) ? Rc1 : (type == 1) ? Src1 : Src2;
                    break;
            }
        }

        /// <summary>
        /// Retrieve any current edits and update the 
        /// acceleration rate and deceleration rate
        /// </summary>
        void UpdateVmData()
        {
            //Do nothing if Current Tab selection isn't valid
            if (_currentTabSelection == -1)
                return;

            //Linear ramp
            if (_vm.SrampEnable.Value == 0M)
            {
                _vm.AccelerationRate = Rc1.AccelRate;
                _vm.DecelerationRate = Rc1.DecelRate;
            }
            else //S-ramps
            {
                if (_vm.SrampModeInt == (int)SrampModeTypes.FourMaxRates)
                {
                    _vm.AccelerationRate = Src2.AccelRate;
                    _vm.DecelerationRate = Src2.DecelRate;
                }
                else 
                {
                    _vm.AccelerationRate = Src1.AccelRate;
                    _vm.DecelerationRate = Src1.DecelRate;
                }
               
            }

            // Save edits to Vm
            _vm.SaveRates(_currentTabSelection);
         }

        /// <summary>
        /// Empties every tab, then puts the control for modeIndex (Src2 for FourMaxRates, Src3 for
        /// Percentage, otherwise Src1) into the tab given by _currentTabSelection. For the graph
        /// modes it also loads rates, limits, units and title from the view model and calls
        /// Initialize last, so the control rebuilds from the values set just before.
        /// </summary>
        void DisplaySrampMode(int modeIndex)
        {
            ti1.Content = null;
            ti2.Content = null;
            ti3.Content = null;
            ti4.Content = null;
            ti5.Content = null;
            ti6.Content = null;
            ti7.Content = null;
            ti8.Content = null;
            tij.Content = null;

            // Branch to 4 Time Rate S-Ramp
            if (modeIndex == (int)SrampModeTypes.FourMaxRates)
            {
                if (Src2 == null)
                    return;

                if (_currentTabSelection == 0)
                {
                    ti1.Content = Src2;
                }
                else if (_currentTabSelection == 1)
                {
                    ti2.Content = Src2;
                }
                else if (_currentTabSelection == 2)
                {
                    ti3.Content = Src2;
                }
                else if (_currentTabSelection == 3)
                {
                    ti4.Content = Src2;
                }
                else if (_currentTabSelection == 4)
                {
                    ti5.Content = Src2;
                }
                else if (_currentTabSelection == 5)
                {
                    ti6.Content = Src2;
                }
                else if (_currentTabSelection == 6)
                {
                    ti7.Content = Src2;
                }
                else if (_currentTabSelection == 7)
                {
                    ti8.Content = Src2;
                }
                else if (_currentTabSelection == 8)
                {
                    tij.Content = Src2;
                }

                // Display Changes
                _vm.SetRampView(this);
                Rc1.Visibility = System.Windows.Visibility.Hidden;
                Src1.Visibility = System.Windows.Visibility.Hidden;
                Src2.Visibility = System.Windows.Visibility.Visible;
                if (_currentTabSelection < 8)
                {
                    Src2.RampTitle = SR.RampTitle + (_currentTabSelection + 1).ToString();
                }
                else
                {
                    Src2.RampTitle = SR.JogRampTitle;
                }

                // The rate properties and the edit boxes are both set, and each box's Maximum
                // comes from the view model limits, such as 48000 in the example traced in
                // OnRampsControlLoaded.
                Src2.AccelRate = _vm.AccelerationRate;
                Src2.DecelRate = _vm.DecelerationRate;
                Src2.DecelRateMax = _vm.DecelRateMax;
                Src2.accelRate.Value = _vm.AccelerationRate; 
                Src2.accelRate.Maximum = _vm.AccelRateMax;
                Src2.decelRate.Value = _vm.DecelerationRate;
                Src2.decelRate.Maximum = _vm.DecelRateMax;
                Src2.DriveMode = (int)_vm.DriveMode;
                Src2.MaxAccelRate1 = _vm.MaxRate1Par.DoubleValue;
                Src2.MaxAccelRate2 = _vm.MaxRate2Par.DoubleValue;
                Src2.MaxAccelRate3 = _vm.MaxRate3Par.DoubleValue;
                Src2.MaxAccelRate4 = _vm.MaxRate4Par.DoubleValue;
                Src2.MaxReference = _vm.MaxRef;
                Src2.MinReference = _vm.MinRef;
                // Src2 is always given mode 2 and a zero percentage, whatever the view model
                // holds.
                Src2.SrampMode = 2;
                Src2.SrampPercentage = 0;
                Src2.RateUnits = (int)_vm.RateUnitsIndex.Value;
                Src2.Initialize();
            }
            else if (modeIndex == (int)SrampModeTypes.Percentage)
            {
                if (Src3 == null)
                    return;

                if (_currentTabSelection == 0)
                {
                    ti1.Content = Src3;
                }
                else if (_currentTabSelection == 1)
                {
                    ti2.Content = Src3;
                }
                else if (_currentTabSelection == 2)
                {
                    ti3.Content = Src3;
                }
                else if (_currentTabSelection == 3)
                {
                    ti4.Content = Src3;
                }
                else if (_currentTabSelection == 4)
                {
                    ti5.Content = Src3;
                }
                else if (_currentTabSelection == 5)
                {
                    ti6.Content = Src3;
                }
                else if (_currentTabSelection == 6)
                {
                    ti7.Content = Src3;
                }
                else if (_currentTabSelection == 7)
                {
                    ti8.Content = Src3;
                }
                else if (_currentTabSelection == 8)
                {
                    tij.Content = Src3;
                }

                // In percentage mode, only visibility and placement change; no view-model values
                // are pushed and SetRampView is not called.
                Rc1.Visibility = System.Windows.Visibility.Hidden;
                Src1.Visibility = System.Windows.Visibility.Hidden;
                Src2.Visibility = System.Windows.Visibility.Hidden;
                Src3.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (Src1 == null)
                    return;

                if (_currentTabSelection == 0)
                {
                    ti1.Content = Src1;
                }
                else if (_currentTabSelection == 1)
                {
                    ti2.Content = Src1;
                }
                else if (_currentTabSelection == 2)
                {
                    ti3.Content = Src1;
                }
                else if (_currentTabSelection == 3)
                {
                    ti4.Content = Src1;
                }
                else if (_currentTabSelection == 4)
                {
                    ti5.Content = Src1;
                }
                else if (_currentTabSelection == 5)
                {
                    ti6.Content = Src1;
                }
                else if (_currentTabSelection == 6)
                {
                    ti7.Content = Src1;
                }
                else if (_currentTabSelection == 7)
                {
                    ti8.Content = Src1;
                }
                else if (_currentTabSelection == 8)
                {
                    tij.Content = Src1;
                }

                // Display Changes
                _vm.SetRampView(this);
                Rc1.Visibility = System.Windows.Visibility.Hidden;
                Src1.Visibility = System.Windows.Visibility.Visible;
                Src2.Visibility = System.Windows.Visibility.Hidden;
                if (_currentTabSelection < 8)
                {
                    Src1.RampTitle = SR.RampTitle + (_currentTabSelection + 1).ToString();
                }
                else
                {
                    Src1.RampTitle = SR.JogRampTitle;
                }

                Src1.AccelRate = _vm.AccelerationRate;
                Src1.DecelRate = _vm.DecelerationRate;
                Src1.DecelRateMax = _vm.DecelRateMax;
                Src1.accelRate.Value = _vm.AccelerationRate;
                Src1.accelRate.Maximum = _vm.AccelRateMax;
                Src1.decelRate.Value = _vm.DecelerationRate;
                Src1.decelRate.Maximum = _vm.DecelRateMax;
                Src1.DriveMode = (int)_vm.DriveMode;
                Src1.RateUnits = (int)_vm.RateUnitsIndex.Value;
                Src1.MaxAccelRate = _vm.MaxAccelRatePar.DoubleValue;
                Src1.MaxReference = _vm.MaxRef;
                Src1.MinReference = _vm.MinRef;
                // Src1 is given mode 0 and a zero percentage even when modeIndex is
                // Percentage-adjacent, since Percentage is handled by Src3 above.
                Src1.SrampMode = 0;
                Src1.SrampPercentage = 0.0;

                // Only the single max-rate mode shows the acceleration and deceleration times,
                // calculated as in OnEbMaxAccelRateValueChanged; for example, MaxAccelRate 1.5
                // with AccelRate 3.0 shows "0.500 s".
                if (modeIndex == (int)SrampModeTypes.SingleMaxRate)
                {
                    Src1.srAcclabel.Visibility = Visibility.Visible;
                    Src1.srDeclabel.Visibility = Visibility.Visible;
                    Src1.srAcctime.Visibility = Visibility.Visible;
                    Src1.srDectime.Visibility = Visibility.Visible;
                    Src1.srAcctime.Text = (Src1.MaxAccelRate / Src1.AccelRate).ToString("F3") + " s";
                    Src1.srDectime.Text = (Src1.MaxAccelRate / Src1.DecelRate).ToString("F3") + " s";
                }
                else
                {
                    Src1.srAcclabel.Visibility = Visibility.Collapsed;
                    Src1.srDeclabel.Visibility = Visibility.Collapsed;
                    Src1.srAcctime.Visibility = Visibility.Collapsed;
                    Src1.srDectime.Visibility = Visibility.Collapsed;
                }
                // Initialize runs after every property above is set, so the S-ramp graph reflects
                // the view model's current values.
                Src1.Initialize();
            }
        }
        #endregion

    }

}
