/*
 * Wraps one named parameter from an IParameters set for a destination-conflict list, adding a
 * display caption, a default value as text and the duplicates found for it. Setting Duplicates
 * also notifies the derived HasDuplicate flag, while CheckParameterState sets the state to Valid
 * on every call.
 */
using FenveZa.Parameters;
using System.Linq;


namespace FenveZa.Setup.Controls.Devices.DestinationConflicts.Parameters
{
    public class ViewParameter : ParameterViewModelBase
    {
        private string[] _duplicates;
        private string _destinationCaption;

        public ViewParameter(string parameterName, IParameters data) : base(parameterName, data)
        {
        }

        public override string LogicErrorText
        {
            get;
            protected set;
        }

        public IParameter Parameter => GetParameter();

        public string DefaultAsString
        {
            get;
            internal set;
        }

        public string DestinationCaption
        {
            get => _destinationCaption;
            set
            {
                _destinationCaption = value;
                RaisePropertyChanged("DestinationCaption");
            }
        }

        public string[] Duplicates
        {
            get => _duplicates;
            internal set
            {
                // This is a reference comparison, so assigning a new array with identical contents
                // still raises both notifications.
                if (value != _duplicates)
                {
                    _duplicates = value;
                    RaisePropertyChanged("Duplicates");
                    // HasDuplicate is computed from _duplicates, so bindings to it refresh only
                    // through this extra notification.
                    RaisePropertyChanged("HasDuplicate");
                }
            }
        }

        /// <summary>
        /// A null array and an empty array both give false.
        /// </summary>
        public bool HasDuplicate => _duplicates != null && _duplicates.Any();

        public override UiValidStatus CheckParameterState(object checkObject)
        {

            // checkObject is ignored, and the state is reset to Valid on every call.
            ParameterValidState = UiValidStatus.Valid;
            RaisePropertyChanged("ParameterValidState");

            return ParameterValidState;

        }
    }
}
