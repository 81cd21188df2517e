/*
 * Holds the fixed display data for one parameter row: up to two labels, two integer edit boxes and
 * an image path. All values are set once in the constructor and exposed read-only.
 */
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels.Helpers
{
    public class ParameterRepresentationHelperViewModel : ViewModelBase
    {
        /// <summary>
        /// Spinner reference.
        /// </summary>
        private Int32EditBox _spinner1;

        /// <summary>
        /// Spinner reference.
        /// </summary>
        private Int32EditBox _spinner2;

        private string _label1 = string.Empty;

        private string _label2 = string.Empty;

        private string _imagePath = string.Empty;

        /// <summary>
        /// Every argument is optional, so a caller can build a label-only or image-only entry by
        /// naming just those values.
        /// </summary>
        public ParameterRepresentationHelperViewModel(
            string             label1  = null,
            string             label2  = null,
            Int32EditBox       spinner1  = null, 
            Int32EditBox       spinner2  = null,
            string             imagePath = null
        )
        {
            // Null labels and a null path become empty strings, so Label1, Label2 and ImagePath
            // never return null; the spinners have no default and may stay null.
            _label1      = label1 == null ? string.Empty : label1;
            _label2      = label2 == null ? string.Empty : label2;
            _spinner1    = spinner1;
            _spinner2    = spinner2;
            _imagePath   = imagePath == null ? string.Empty : imagePath;
        }

        /// <summary>
        /// These properties raise no change notification because their values cannot change after
        /// construction.
        /// </summary>
        public string Label1
        {
            get { return _label1; } 
        }

        public string Label2
        {
            get { return _label2; }
        }

        public Int32EditBox Spinner1
        {
            get { return _spinner1; }
        }

        public Int32EditBox Spinner2
        {
            get { return _spinner2; }
        }

        public string ImagePath
        {
            get { return _imagePath; }
        }
    }
}
