/*
 * Lists encoder feedbacks from the mechanical device provider for selection. The list is filtered
 * by the optional CompatibilityEvaluator and by the custom/stock mode. When preferred codes are
 * set, any feedback whose codes include one of them is moved to the front and flagged IsPreferred.
 * A change of SelectedItem is re-announced as SelectedFeedback. Feedback can also be selected by
 * one of its codes or its unique identifier.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.DeviceSupport;
using FenveZa.Mechanical.Feedback;
using FenveZa.FeedbackSetup.Strings;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public class FeedbackSelectionViewModel : DatabaseSelectionViewModel<EncoderViewModel>
    {
        #region Private Fields

        /// <summary>
        /// Null until UpdateCodes is called, and while null no reordering happens and IsPreferred
        /// is left untouched. UpdateCodes keeps the caller's collection itself, so later edits to
        /// it take effect on the next AllEntityViewModels call.
        /// </summary>
        private ObservableCollection<string> _preferredFeedbackCodes;

        #endregion

        public FeedbackSelectionViewModel()
        {
            // Subscribing to its own PropertyChanged lets SelectedFeedback bindings follow changes
            // of the base class's SelectedItem.
            this.PropertyChanged += OnPropertyChanged;
            AssociationTitle = SR.FeedbackSelectionViewModel_FeedbackSelectionViewModel_AssociationTitle;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(SelectedItem)))
            {
                RaisePropertyChanged(nameof(SelectedFeedback));
            }
        }

        /// <summary>
        /// When null, every non-null feedback counts as compatible.
        /// </summary>
        public Func<IEncoderMotorFeedback, bool> CompatibilityEvaluator { get; set; }

        public IEncoderMotorFeedback SelectedFeedback
        {
            get { return SelectedItem?.Encoder; }
            // Wraps the value in a new EncoderViewModel rather than looking one up. The selected
            // item is therefore a different instance from the list entries, and it is not marked
            // Compatible or IsPreferred.
            set { SelectedItem = new EncoderViewModel(value, AddEntityCommand, RemoveEntityCommand); }
        }

        public void SetSelectedFeedbackByCode(string code)
        {
            // Takes the first match in AllEntityViewModels order, so a preferred feedback wins
            // over a non-preferred one with the same code. With no match, SelectedItem becomes
            // null.
            EncoderViewModel selectedFeedback = AllEntityViewModels().FirstOrDefault(feedback =>
                feedback.Encoder?.Codes?.Contains(code) == true || feedback.Encoder?.UniqueIdentifier == code);
            SelectedItem = selectedFeedback;
        }

        protected override IEnumerable<EncoderViewModel> AllEntityViewModels()
        {
            EncoderViewModel FeedbackAsViewModel(IEncoderMotorFeedback feedback)
            {
                // Every wrapper is marked Compatible because incompatible feedbacks were already
                // filtered out before this is called.
                return new EncoderViewModel(feedback, AddEntityCommand, RemoveEntityCommand) { Compatible = true };
            }

            List<EncoderViewModel> feedbacks = new List<EncoderViewModel>();
            // A null DatabaseEntries yields an empty list, even though the entries themselves are
            // read from DeviceSupportProvider.
            if (DatabaseEntries != null)
            {
                // IsCustom is checked before IsStock. When neither is set, all compatible
                // feedbacks are listed.
                if (IsCustom)
                {
                    var filteredFeedback = DeviceSupportProvider.MechanicalDeviceProvider.AllFeedback.Cast<IEncoderMotorFeedback>()
                        .Where(FeedbackIsCompatible).Where(FeedbackIsCustom).Select(FeedbackAsViewModel);
                    feedbacks.AddRange(filteredFeedback);
                }
                else if (IsStock)
                {
                    var filteredFeedback = DeviceSupportProvider.MechanicalDeviceProvider.AllFeedback.Cast<IEncoderMotorFeedback>()
                        .Where(FeedbackIsCompatible).Where(FeedbackIsStock).Select(FeedbackAsViewModel);
                    feedbacks.AddRange(filteredFeedback);
                }
                else
                {
                    var filteredFeedback = DeviceSupportProvider.MechanicalDeviceProvider.AllFeedback.Cast<IEncoderMotorFeedback>()
                        .Where(FeedbackIsCompatible).Select(FeedbackAsViewModel);
                    feedbacks.AddRange(filteredFeedback);
                }
            }

            List<EncoderViewModel> sortedFeedback = new List<EncoderViewModel>();
            List<EncoderViewModel> preferredFeedback = new List<EncoderViewModel>();
            List<EncoderViewModel> restFeedback = new List<EncoderViewModel>();
            if (_preferredFeedbackCodes != null)
            {
                foreach (EncoderViewModel encoderVm in feedbacks)
                {
                    // Any preferred code makes the encoder preferred. For "A1, B2" with B2
                    // preferred, the encoder goes to the preferred group.
                    bool isPreferred = false;
                    // A feedback with no codes gives Codes "", which splits to one empty string.
                    // It matches only if "" is among the preferred codes.
                    foreach (var code in SplitCodes(encoderVm.Codes))
                    {
                        if (_preferredFeedbackCodes.Contains(code))
                        {
                            isPreferred = true;
                            break;
                        }
                    }

                    if (isPreferred)
                    {
                        preferredFeedback.Add(encoderVm);
                        encoderVm.IsPreferred = true;
                    }
                    else
                    {
                        restFeedback.Add(encoderVm);
                        encoderVm.IsPreferred = false;
                    }

                }
                // Both groups keep provider order. For example, provider order X, Y, Z with only Y
                // preferred gives Y, X, Z.
                sortedFeedback.AddRange(preferredFeedback);
                sortedFeedback.AddRange(restFeedback);
                return sortedFeedback;
            }
            return feedbacks;
        }

        private static List<string> SplitCodes(string input)
        {
            // Splits on commas and any whitespace around them. For example, "A1,  B2 ,C3" becomes
            // A1, B2, C3, matching the ", " joining in EncoderViewModel.Codes.
            return new List<string>(Regex.Split(input, @"\s*,\s*"));
        }

        internal void UpdateCodes(ObservableCollection<string> codes)
        {
            _preferredFeedbackCodes = codes;
        }

        private bool FeedbackIsCompatible(IEncoderMotorFeedback feedback)
        {
            if (feedback == null)
            {
                return false;
            }
            // A non-null evaluator decides on its own. Without one, the null-coalescing default
            // accepts the feedback.
            return CompatibilityEvaluator?.Invoke(feedback) ?? true;
        }

        private bool FeedbackIsCustom(IEncoderMotorFeedback feedback)
        {
            if (feedback.IsCustom)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The exact complement of FeedbackIsCustom, so the custom and stock lists never share an
        /// entry.
        /// </summary>
        private bool FeedbackIsStock(IEncoderMotorFeedback feedback)
        {
            if (!feedback.IsCustom)
            {
                return true;
            }
            return false;
        }
    }
}
