/*
 * View model for one row of a terminal diagram. The row has a left and a right terminal, each with
 * a caption and number fixed at construction, plus state that the owning code changes through
 * internal setters. BoundaryItem and the two enabled flags raise PropertyChanged only when their
 * value changes.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagrams
{
    public class TerminalPair : ViewModelBase
    {
        private object _boundaryItem;
        private bool _isLeftEnabled;
        private bool _isRightEnabled;


        /// <summary>
        /// Arguments run left caption, left number, right number, right caption. Both numbers are
        /// int, so swapping them compiles silently.
        /// </summary>
        internal TerminalPair(string leftCaption, int leftNumber, int rightNumber, string rightCaption, bool isRightPulsedOutput = false)
        {
            LeftCaption = leftCaption;
            LeftNumber = leftNumber;
            RightNumber = rightNumber;
            RightCaption = rightCaption;
            IsRightPulsedOutput = isRightPulsedOutput;
        }

        public string LeftCaption { get; }

        public int LeftNumber { get; }

        public int RightNumber { get; }

        public string RightCaption { get; }

        public object BoundaryItem
        {
            get { return _boundaryItem; }
            internal set
            {
                // Uses reference comparison on object, so assigning the same instance raises
                // nothing.
                if (_boundaryItem != value)
                {
                    _boundaryItem = value;
                    RaisePropertyChanged("BoundaryItem");
                }
            }
        }

        public bool IsLeftEnabled
        {
            get { return _isLeftEnabled; }
            internal set
            {
                if (_isLeftEnabled != value)
                {
                    _isLeftEnabled = value;
                    RaisePropertyChanged("IsLeftEnabled");
                }
            }
        }

        public bool IsRightEnabled
        {
            get { return _isRightEnabled; }
            internal set
            {
                if (_isRightEnabled != value)
                {
                    _isRightEnabled = value;
                    RaisePropertyChanged("IsRightEnabled");
                }
            }
        }

        /// <summary>
        /// Fixed at construction and false unless the caller passes true. Only code in the same
        /// assembly can read it.
        /// </summary>
        internal bool IsRightPulsedOutput { get; }
    }
}
