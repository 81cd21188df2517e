using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Helpers;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Views.Helpers;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels.Helpers
{
    /// <summary>
    /// Lays out five header slots in order: first label, delta image, two labels with two spinners,
    /// sum image, and a last label with a spinner. Each slot is built on first read and then kept,
    /// so later changes to the lists are never reflected.
    /// </summary>
    public class VisualParamsHelperViewModel : ViewModelBase
    {
        /// <summary>
        /// Label collection.
        /// </summary>
        private IList<string> _labelCollection; 

        /// <summary>
        /// Spinner collection.
        /// </summary>
        private IList<Int32EditBox> _spinnerCollection;

        /// <summary>
        /// Holds the content of the expander-header (label and image).
        /// </summary>
        private  ParameterRepresentationHelper _content1;

        /// <summary>
        /// Holds the content of the expander-header (label and image).
        /// </summary>
        private  ParameterRepresentationHelper _content2;

        /// <summary>
        /// Holds the content of the expander-header (label and image).
        /// </summary>
        private ParameterRepresentationHelper _content3;

        /// <summary>
        /// Holds the content of the expander-header (label and image).
        /// </summary>
        private ParameterRepresentationHelper _content4;

        /// <summary>
        /// Holds the content of the expander-header (label and image).
        /// </summary>
        private ParameterRepresentationHelper _content5;

        /// <summary>
        /// This value stays NotSelected when the parameterless constructor is used.
        /// </summary>
        private  EncoderSimulationModes _simulationMode = EncoderSimulationModes.NotSelected;

        /// <summary>
        /// DEFAULT CONSTRUCTOR.
        /// </summary>
        public VisualParamsHelperViewModel()
        {
        }

        /// <summary>
        /// OVERLOAD CONSTRUCTOR.
        /// </summary>
        public  VisualParamsHelperViewModel(EncoderSimulationModes simulationMode,
                                            IList<string> labels,
                                            IList<Int32EditBox> spinners) : this()
        {
            _simulationMode = simulationMode;
            // The lists are kept by reference. Labels must hold at least four entries and spinners
            // at least three, otherwise the first read of Content1, Content3 or Content5 throws
            // ArgumentOutOfRangeException. Null lists give empty labels and no spinners.
            _labelCollection = labels;
            _spinnerCollection = spinners;
        }

        public string SimulationMode
        {
            // Exposes the enum member name, for example "NotSelected".
            get { return _simulationMode.ToString(); }
        }

        /// <summary>
        /// Label: first label;
        /// Spinner: NONE
        /// </summary>
        public ParameterRepresentationHelper Content1
        {
            get
            {
                if (_content1 == null)
                {
                    var label1        = _labelCollection == null ? string.Empty : _labelCollection.ElementAt(0);
                    _content1         = new ParameterRepresentationHelper(label1, null, null, null, null);
                }
                return _content1;
            }
        }


        /// <summary>
        /// Image: Delta;
        /// Spinner: NONE
        /// </summary>
        public ParameterRepresentationHelper Content2
        {
            get
            {
                if (_content2 == null)
                {
                    // This is a pack path relative to this assembly, so it must match where the
                    // image is built as a resource.
                    var imagePath     = @"/FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup;component/Images/delta.png";
                    _content2         = new ParameterRepresentationHelper(null, null, null, null, imagePath);
                }
                return _content2;
            }
        }


        /// <summary>
        /// Labels: second and third labels;
        /// Spinners: first and second spinners
        /// </summary>
        public ParameterRepresentationHelper Content3
        {
            get
            {
                if (_content3 == null)
                {
                    var label1       = _labelCollection == null ? string.Empty : _labelCollection.ElementAt(1);
                    var label2       = _labelCollection == null ? string.Empty : _labelCollection.ElementAt(2);
                    // The first two spinners go here; the third goes to Content5.
                    var spinner1     = _spinnerCollection == null ? null : _spinnerCollection.ElementAt(0);
                    var spinner2     = _spinnerCollection == null ? null : _spinnerCollection.ElementAt(1);
                    
                    _content3        = new ParameterRepresentationHelper( label1, label2, spinner1, spinner2, null);
                }
                return _content3;
            }
        }


        /// <summary>
        /// Image: Sigma; 
        /// Spinner: NONE
        /// </summary>
        public ParameterRepresentationHelper Content4
        {
            get
            {
                if (_content4 == null)
                {
                    var imagePath    = @"/FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup;component/Images/sum.png";
                    _content4        = new ParameterRepresentationHelper(null, null, null, null, imagePath);
                }
                return _content4;
            }
        }

        /// <summary>
        /// Label: fourth label;
        /// Spinner: third spinner
        /// </summary>
        public ParameterRepresentationHelper Content5
        {
            get
            {
                if (_content5 == null)
                {
                    var label1       = _labelCollection == null ? string.Empty : _labelCollection.ElementAt(3);
                    // The third spinner is passed as the slot's first spinner, whatever the local
                    // name says.
                    var spinner2     = _spinnerCollection == null ? null : _spinnerCollection.ElementAt(2);

                    _content5        = new ParameterRepresentationHelper(label1, null, spinner2, null, null);
                }
                return _content5;
            }
        }
    }
}
