/*
 * Drives the threshold detector page: it creates one view model per detector, initialises each one
 * against itself and gathers their reset requests into a single flag. CommitData commits through
 * the base class first. Then, when a reset is pending, the resetter was imported and the device is
 * connected, it resets the device once and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.ViewModels
{
    [ExportDriveView("Virgo.UI.Views.GT8.ThresholdDetector")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ThresholdDetectorMainViewModel : CachedMainViewModel
    {
        [Import] private DeviceResetter _dataCommittalDeviceResetter;

        public IEnumerable<DetectorViewModel> Detectors { get; private set; }
        
        protected override void InitialiseMain()
        {
            Detectors = CreateDetectors();

            foreach (var detector in Detectors)
            {
                detector.Initialise(this);
                // Subscribing after Initialise means changes made while a detector initialises
                // never set the flag.
                detector.ResetAfterCommitNeeded += OnDetector_ResetAfterCommitNeeded;
            }

            if (_dataCommittalDeviceResetter != null)
            {
                _dataCommittalDeviceResetter.Initialise(ViewDevice);
            }
        }

        public override Data.CommitDataResult CommitData()
        {
            var result = base.CommitData();

            if (_dataCommittalDeviceResetter != null && 
                _isResetAfterCommitNeeded && 
                ViewDevice.OnlineState == FenveZa.Common.Devices.OnlineState.Connected)
            {
                _dataCommittalDeviceResetter.Execute();
                // The flag stays set while offline, so the reset happens on the first later commit
                // made while connected; the base result is returned either way.
                _isResetAfterCommitNeeded = false;
            }

            return result;
        }

        private static IEnumerable<DetectorViewModel> CreateDetectors()
        {
            return new List<DetectorViewModel>
            {
                // Add a ViewModel for each detector here
                new Detector1ViewModel(),
                new Detector2ViewModel(),
            };
        }

        private bool _isResetAfterCommitNeeded;

        private void OnDetector_ResetAfterCommitNeeded(object sender, EventArgs e)
        {
            if (!IsInitialised)
            {
                return;
            }

            _isResetAfterCommitNeeded = true;
        }
    }
}
