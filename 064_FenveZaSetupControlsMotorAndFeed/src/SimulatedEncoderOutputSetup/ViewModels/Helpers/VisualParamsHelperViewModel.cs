/*
 * Supplies the figure of one encoder simulation mode with five cell helpers, built lazily from the
 * given labels and spinners by position. Each ContentN property creates its helper on first read
 * and keeps it, so every binding gets the same object. Label and Spinner turn a missing list or an
 * index past the end into empty text or null.
 */
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Views.Helpers;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels.Helpers
{
    /// <summary>
    /// The five cells of a simulation mode's figure: the first label, the first two spinners with the second
    /// and third labels, and the fourth label with the third spinner. Missing labels or spinners stay empty.
    /// </summary>
    public class VisualParamsHelperViewModel : ViewModelBase
    {
        private readonly EncoderSimulationModes _simulationMode;
        private readonly IList<string> _labels;
        private readonly IList<Int32EditBox> _spinners;
        /// <summary>
        /// Each field stays null until its matching property is first read.
        /// </summary>
        private ParameterRepresentationHelper _content1, _content2, _content3, _content4, _content5;

        public VisualParamsHelperViewModel(EncoderSimulationModes simulationMode, IList<string> labels, IList<Int32EditBox> spinners)
        {
            _simulationMode = simulationMode;
            _labels = labels;
            _spinners = spinners;
        }

        public string SimulationMode => _simulationMode.ToString();

        /// <summary>
        /// The ??= pattern builds the helper once, and later reads return the stored instance.
        /// </summary>
        public ParameterRepresentationHelper Content1 => _content1 ?? (_content1 = new ParameterRepresentationHelper(Label(0)));

        /// <summary>
        /// Content2 and Content4 use the parameterless helper and carry no label or spinner.
        /// </summary>
        public ParameterRepresentationHelper Content2 => _content2 ?? (_content2 = new ParameterRepresentationHelper());

        /// <summary>
        /// Takes the second and third labels with the first two spinners.
        /// </summary>
        public ParameterRepresentationHelper Content3 => _content3 ?? (_content3 = new ParameterRepresentationHelper(Label(1), Label(2), Spinner(0), Spinner(1)));

        public ParameterRepresentationHelper Content4 => _content4 ?? (_content4 = new ParameterRepresentationHelper());

        /// <summary>
        /// Passes null for the second label and uses the third spinner.
        /// </summary>
        public ParameterRepresentationHelper Content5 => _content5 ?? (_content5 = new ParameterRepresentationHelper(Label(3), null, Spinner(2)));

        /// <summary>
        /// ElementAtOrDefault returns null past the end. With two labels, for example, Label(2) and
        /// Label(3) give empty strings.
        /// </summary>
        private string Label(int index) => _labels?.ElementAtOrDefault(index) ?? string.Empty;

        /// <summary>
        /// Returns null past the end or when there is no spinner list, and the helper receives that
        /// null as it is.
        /// </summary>
        private Int32EditBox Spinner(int index) => _spinners?.ElementAtOrDefault(index);
    }
}
