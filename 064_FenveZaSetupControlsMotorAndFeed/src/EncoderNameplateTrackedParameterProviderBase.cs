/*
 * Ties a tracked-parameter provider to the encoder nameplate of the drive's workspace. On
 * construction it looks up the workspace drive for the device, takes that drive's nameplate
 * manager, registers itself with the manager and listens for its property changes. When the
 * manager's Nameplate property changes, every tracked parameter is re-evaluated through
 * SetTrackedValue. SetTrackedValue matches the parameter's menu and number against the nameplate's
 * encoder values and tracks the matched value, or Unknown if nothing matches. Dispose removes the
 * handler and the registration before calling the base Dispose.
 */
using FenveZa.Devices;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Tools;
using System.ComponentModel;
using System.Linq;
using Nameplate = FenveZa.Setup.Nameplate;
using static FenveZa.Setup.Core;
using ITrackedParameter = FenveZa.Setup.Parameters.ITrackedParameter;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    public abstract class EncoderNameplateTrackedParameterProviderBase : Setup.Controls.MotorAndFeedback.Parameters.TrackedParameterProviderBase
    {
        public Nameplate.INameplateManager NameplateManager { get; }

        public IWorkspaceDrive WorkspaceDrive { get; }

        protected EncoderNameplateTrackedParameterProviderBase(IDevice device) : base(device)
        {
            // If there is no locator or no workspace drive, both properties stay null and the
            // provider neither registers nor listens, so SetTrackedValue can only track Unknown.
            var workspaceDriveLocator = SystemInstances.GetInstance<IWorkspaceDriveLocator>();
            var workspaceDrive = workspaceDriveLocator?.GetWorkspaceDrive(device);

            if (workspaceDrive != null)
            {
                WorkspaceDrive = workspaceDrive;
                NameplateManager = workspaceDrive.NameplateManager;
            }

            if (NameplateManager != null)
            {
                NameplateManager.RegisterProvider(this);
                NameplateManager.PropertyChanged += OnNameplateManagerPropertyChanged;
            }
        }

        protected override void SetTrackedValue(ITrackedParameter tracked)
        {
            if (tracked == null)
            {
                return;
            }

            // Starting from Unknown means every path with a base parameter still calls TrackValue,
            // so an earlier nameplate value is replaced when the nameplate goes away or no longer
            // matches.
            PValue value = PValue.Unknown;

            var baseParameter = tracked.BaseParameter;

            if (baseParameter != null)
            {
                int menu = baseParameter.MenuNumber;
                int param = baseParameter.Number;

                if (ShouldTrack(NameplateManager, out IEncoderNameplate ien))
                {
                    // If several entries match, the last one wins. If none match, the value
                    // stays Unknown.
                    var matches = ien.EncoderValues.Where(ev => ev.Key.MenuNumber == menu && ev.Key.ParameterNumber == param).ToList();
                    if (matches.Count > 0)
                    {
                        value = matches[matches.Count - 1].Value;
                        // The matched value is rebuilt from its unsigned bits using this
                        // parameter's precision and signedness, so the same raw entry is read in
                        // the parameter's own scale.
                        value = PValue.FromFixedPoint(value.AsULong, baseParameter.Precision, baseParameter.Signed);
                        // Applying a nameplate value also flags the parameter as modified by the
                        // user.
                        baseParameter.ModifiedByUser = true;
                    }
                }

                tracked.TrackValue(value);
            }
            else
            {
                // An entry with no base parameter gets no value; it is passed false through
                // ForceTracked instead.
                tracked.ForceTracked(false);
            }            
        }

        /// <summary>
        /// Returns true only when the manager, its nameplate and the nameplate's IsValidData are
        /// all present and true; the out value may still be set when it returns false.
        /// </summary>
        private static bool ShouldTrack(Setup.Nameplate.INameplateManager manager, out IEncoderNameplate nameplate)
        {
            nameplate = manager?.Nameplate;

            if (nameplate != null && nameplate.IsValidData)
            {
                return true;
            }

            return false;
        }

        public override void Dispose()
        {
            if (NameplateManager != null)
            {
                NameplateManager.PropertyChanged -= OnNameplateManagerPropertyChanged;
                NameplateManager.UnRegisterProvider(this);
            }

            base.Dispose();
        }

        private void OnNameplateManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the Nameplate property refreshes the tracked values; other
            // notifications from the manager are ignored.
            if (e.PropertyName == nameof(Nameplate.INameplateManager.Nameplate))
            {
                foreach (var tracked in TrackedParameters)
                {
                    SetTrackedValue(tracked);
                }
            }
        }
    }
}
