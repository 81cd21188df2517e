using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Parameters;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.PresetReferences;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Utilities;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ViewModels
{
    /// <summary>
    /// The part had no main view model; written in the form of 131's MotorisedPotMainViewModel.
    /// This key must equal SpeedReferencesViewInfo.ViewId.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.SpeedReferences")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainViewModel : CachedMainViewModel
    {
        public ReferenceCurveDiagramManager ReferenceCurveDiagramManager { get; private set; }

        public SpeedReferenceParameter MaxReferenceClampParameter { get; private set; }

        /// <summary>
        /// PresetReference1 to PresetReference8.
        /// </summary>
        public IEnumerable<PresetReference> PresetReferences { get; private set; }

        protected override void InitialiseMain()
        {
            ReferenceCurveDiagramManager = new ReferenceCurveDiagramManager();

            PresetReferences = Enumerable.Range(1, 8).Select(i => new PresetReference(i)).ToList();
            foreach (var presetReference in PresetReferences)
            {
                presetReference.Initialise(this);
            }

            // The presets range from -MaxReferenceClamp to +MaxReferenceClamp.
            MaxReferenceClampParameter = new SpeedReferenceParameter("MaxReferenceClamp", ViewDevice);
            if (AddValidParameter(MaxReferenceClampParameter))
            {
                MaxReferenceClampParameter.ParameterValueChanged += OnMaxReferenceClamp_ParameterValueChanged;
                UpdatePresetRanges((double)MaxReferenceClampParameter.Value);
            }
        }

        private void OnMaxReferenceClamp_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            UpdatePresetRanges((double)e.NewValue);
        }

        private void UpdatePresetRanges(double maxReferenceClamp)
        {
            // A preset the device does not have is not in ViewParameters and keeps no value to clamp.
            foreach (var presetReference in PresetReferences.Where(p => ViewParameters.Contains(p.PresetReferenceParameter)))
            {
                presetReference.UpdateRange(maxReferenceClamp);
            }
        }
    }
}
