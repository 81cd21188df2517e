using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.DeviceSupport.Mechanical.Feedback;
using FenveZa.DeviceSupport.Mechanical.Feedback.Custom;
using FenveZa.Mechanical.Feedback;
using System.Text.RegularExpressions;
using FenveZa.Mechanical;

namespace FenveZa.Setup.Controls.MotorAndFeedback.ViewModels.Feedback
{
    /// <summary>
    /// This class masks all implementation of the IDeviceListViewModel and presents higher-level types so
    /// callers of this code need not concern themselves with type casting and checking.
    /// </summary>
    public sealed class FeedbackSelectionViewModel : DatabaseSelectionViewModel<EncoderViewModel>
    {
        /// <summary>
        /// A collection of names of entries prefered by the customer.
        /// </summary>
        private ObservableCollection<string> _preferredFeedbackCodes;

        /// <summary>
        /// default Constructor
        /// </summary>
        public FeedbackSelectionViewModel()
        {
            AssociationTitle = Properties.Resources.FeedbackSelectionViewModel_FeedbackSelectionViewModel_AssociationTitle;
        }

        /// <summary>
        /// <see cref="DeviceSelectionViewModel{TEntityViewModel}.OnPropertyChanged(string)"/>
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Chained notifications keep bindings on derived properties current: a new
            // SelectedItem refreshes SelectedFeedback, and a change to the search text or to the
            // custom/stock flags rebuilds the filtered device list.
            if (string.Equals(propertyName, nameof(SelectedItem)))
            {
                OnPropertyChanged(nameof(SelectedFeedback));
            }

            if (string.Equals(propertyName, nameof(SearchBoxText)))
            {
                OnPropertyChanged(nameof(AvailableFeedbackDevices));
            }

            if (string.Equals(propertyName, nameof(IsCustom)) || string.Equals(propertyName, nameof(IsStock)))
            {
                OnPropertyChanged(nameof(AvailableFeedbackDevices));
            }
        }

        /// <summary>
        /// Property to hold compatibility evaluator.
        /// </summary>
        public Func<IEncoderMotorFeedback, bool> CompatibilityEvaluator { get; set; }

        /// <summary>
        /// Sets the selected item.
        /// </summary>
        public IEncoderMotorFeedback SelectedFeedback { get => SelectedItem?.Encoder; set => SelectedItem = new EncoderViewModel(value, AddEntityCommand, RemoveEntityCommand); }

        /// <summary>
        /// If the search box is filled with enough text, it will fire this property, making
        /// the updated text searchable and calculated.
        /// </summary>
        public IEnumerable<EncoderViewModel> AvailableFeedbackDevices => GenerateFilteredEncoderList(SearchBoxText);

        /// <summary>
        /// Select a feedback device by its code.
        /// </summary>
        /// <param name="code">The code to look for.</param>
        public void SetSelectedFeedbackByCode(string code)
        {
            // A code matches either when it appears in the encoder's code list or when it equals
            // the unique identifier; the first match in preferred-first order wins.
            var newFeedback = AllEntityViewModels().FirstOrDefault(feedback => feedback.Encoder?.Codes?.Contains(code) == true
                || feedback.Encoder?.UniqueIdentifier == code);

            // An unknown code leaves the current selection untouched rather than clearing it.
            if (newFeedback != null)
            {
                SelectedItem = newFeedback;
            }
        }

        /// <summary>
        /// Look through the available custom feedback devices to find the ones that are associated
        /// with the provided motor. The motor is verified via the AssociatedMechanicalDevice property. 
        /// </summary>
        /// <param name="proposedMotor">The motor to search against.</param>
        /// <returns>The list of custom feedback devices that match the associated motor.</returns>
        public IEnumerable<IEncoderMotorFeedback> GetFeedbackDevicesAssociatedWithMotorDevice(MotorViewModel proposedMotor)
        {
            var matchingFeedback = new List<CustomEncoderMotorFeedback>();
            // With no motor, or a motor view model without a Motor, an empty list is returned.
            if (proposedMotor?.Motor != null)
            {
                // Get only the custom motor feedback.
                var encoderMotorFeedback = DatabaseEntries.AllFeedback.Where(fb => fb.IsCustom).Select(fb => (CustomEncoderMotorFeedback)fb);

                // We should look at the feedback compatbility list first.
                if (proposedMotor.Motor.TryFindEntryItemByName<MechanicalDeviceStringCollectionItem>("CompatiblePositionFeedbackTypes", out var compatibleDevices))
                {
                    // Each entry is expected as "Manufacturer:Model"; the text before the first
                    // colon is the manufacturer and the text after the last colon is the model. An
                    // entry without a colon uses the same text for both.
                    foreach (var str in compatibleDevices)
                    {
                        var values = str.Split(':');
                        var entryName = values?.FirstOrDefault();
                        var entryType = values?.LastOrDefault();
                        // A device listed twice in the compatibility list is added twice, since
                        // matches are appended per entry without de-duplication.
                        var items = encoderMotorFeedback.Where(fb => fb.Manufacturer == entryName && fb.Model == entryType);
                        matchingFeedback.AddRange(items);
                    }
                }
                else
                {
                    // In the event we don't have the compatible feedback list, just loop through
                    // the devices and find the ones associated with this motor.
                    foreach (var fb in encoderMotorFeedback)
                    {
                        var devices = fb.AssociatedMechanicalDevices;
                        // This branch is only reached when the motor has no compatibility list;
                        // association by motor UID is then the sole criterion.
                        if (devices != null && devices.Contains(proposedMotor.Uid))
                        {
                            matchingFeedback.Add(fb);
                        }
                    }
                }
            }

            return matchingFeedback;
        }

        /// <summary>
        /// Remove the association based on UID and the model/manufacturer.
        /// </summary>
        /// <param name="motorUid"></param>
        public void ClearMotorFeedbackAssociations(string motorUid)
        {
            var customFeedbackDevices = DatabaseEntries.AllFeedback.Where(fb => fb.IsCustom).Select(fb => (CustomEncoderMotorFeedback)fb);

            // Find all the devices that need to be removed.
            var matchingFeedbackDevices = customFeedbackDevices.Where(fbDev =>
            {
                // As in the lookup above, a device with a null association list is skipped.
                var associatedDevices = fbDev.AssociatedMechanicalDevices;
                // ToList fixes the set before removal so the provider does not enumerate the
                // database while it is being changed.
                return (associatedDevices != null && associatedDevices.Count > 0 && associatedDevices.Contains(motorUid));
            }).ToList();

            DeviceSupportProvider.MechanicalDeviceProvider.RemoveCustomDevices(matchingFeedbackDevices);
        }

        /// <summary>
        /// Allows one to generate a list of search results from all of the possible manufacturers, models, and per-parameter
        /// data. This is used, for instance, if one is looking for a device that has a certain amount of continuous current.
        /// </summary>
        /// <param name="searchTerm">The provided term to search for.</param>
        /// <returns></returns>
        private IEnumerable<EncoderViewModel> GenerateFilteredEncoderList(string searchTerm)
        {
            var encodersThatAreNotStock = new List<EncoderViewModel>();
            var encodersNamesThatArePrefered = new List<EncoderViewModel>();

            // Searches need at least two characters; shorter text yields an empty list so the view
            // does not show the whole database.
            if (string.IsNullOrEmpty(searchTerm) || searchTerm.Length < 2)
            {
                return encodersThatAreNotStock;
            }

            // Upper-casing once here makes the later Contains checks case-insensitive against
            // upper-cased names.
            searchTerm = searchTerm.ToUpper();
            // This list is filled but not used in the result.
            encodersThatAreNotStock.AddRange(DatabaseEntries.AllFeedback.Cast<IEncoderMotorFeedback>().Where(FeedbackIsCompatible).Select(FeedbackAsViewModel));
            encodersNamesThatArePrefered.AddRange(DatabaseEntries.AllFeedback.Cast<IEncoderMotorFeedback>().Where(FeedbackIsCompatible).Where(FeedbackIsCustom).Select(FeedbackAsViewModel));
            // Matches keep the preferred-first order of AllEntityViewModels; the StartsWith test
            // is already covered by Contains.
            var modelData = AllEntityViewModels().Where(c => c.ManufacturerAndModel.ToUpper().StartsWith(searchTerm.ToUpper()) || c.ManufacturerAndModel.ToUpper().Contains(searchTerm)).ToList();
            // Custom devices whose manufacturer contains the term are appended again, so one can
            // appear twice in the results; Manufacturer is not upper-cased here, so only
            // upper-case names match.
            modelData.AddRange(encodersNamesThatArePrefered.Where(c => c.Manufacturer.Contains(searchTerm)));
            return modelData;
        }

        /// <summary>
        /// Returns an enumerable list of all of the compatible encoder view models, with the preferred ones first
        /// when preferred codes are set.
        /// </summary>
        /// <returns>The EncoderViewModels of the compatible feedback devices.</returns>
        protected override IEnumerable<EncoderViewModel> AllEntityViewModels()
        {
            var allData = new List<EncoderViewModel>();

            if (DatabaseEntries != null)
            {
                var compatibleDrivesAsEncoders = DatabaseEntries.AllFeedback.Cast<IEncoderMotorFeedback>().Where(FeedbackIsCompatible).Select(FeedbackAsViewModel);
                allData.AddRange(compatibleDrivesAsEncoders);
            }

            var newlist = new List<EncoderViewModel>();
            var preferredEncoderList = new List<EncoderViewModel>();
            var notPreferredEncoderList = new List<EncoderViewModel>();


            // Preferred ordering only applies once UpdateCodes has supplied a collection; until
            // then IsPreferred is left untouched and database order is kept.
            if (_preferredFeedbackCodes != null)
            {

                foreach (var encoderCode in allData)
                {
                    // Codes is a comma-separated string, e.g. "A1, B2,C3" gives "A1", "B2", "C3";
                    // one matching code is enough to mark the encoder preferred.
                    if (SplitCodes(encoderCode.Codes).Any(code => _preferredFeedbackCodes.Contains(code)))
                    {
                        preferredEncoderList.Add(encoderCode);
                        // Fresh view models are built on every call, so IsPreferred is set again
                        // each time and never carries over from an earlier list.
                        encoderCode.IsPreferred = true;
                    }
                    else
                    {
                        notPreferredEncoderList.Add(encoderCode);
                        encoderCode.IsPreferred = false;
                    }
                }
                newlist.AddRange(preferredEncoderList);
                newlist.AddRange(notPreferredEncoderList);

                return newlist;
            }

            return allData;
        }


        /// <summary>
        /// Convert the mechanical values into an encoder view model.
        /// </summary>
        /// <param name="feedback"></param>
        /// <returns></returns>
        private EncoderViewModel FeedbackAsViewModel(IEncoderMotorFeedback feedback)
        {
            return new EncoderViewModel(feedback, AddEntityCommand, RemoveEntityCommand)
            {
                Compatible = true
            };
        }
        /// <summary>
        /// Splits multiple codes into individual codes by eliminating any whitespace and redundant commas.
        /// </summary>
        /// <param name="input"></param>
        /// <returns>List of codes</returns>
        private static List<string> SplitCodes(string input)
        {
            // Commas with surrounding whitespace are the separators; an empty input gives a single
            // empty string, not an empty list.
            string[] splitcodes = Regex.Split(input, @"\s*,\s*");
            List<string> convertedList = new List<string>(splitcodes);
            return convertedList;
        }

        internal void UpdateCodes(ObservableCollection<string> codes)
        {
            // The collection is stored by reference, so later changes to it affect the next list
            // build, though no change notification is raised here.
            _preferredFeedbackCodes = codes;
        }

        /// <summary>
        /// Returns if the feedback is compatible
        /// </summary>
        /// <param name="feedback">IEncoderMotorFeedback object to compare </param>
        /// <returns><see cref="bool"/>True or False depending on compatibility </returns>
        private bool FeedbackIsCompatible(IEncoderMotorFeedback feedback)
        {
            if (feedback == null)
            {
                return false;
            }

            // With no evaluator set, every non-null device counts as compatible.
            return CompatibilityEvaluator?.Invoke(feedback) ?? true;
        }


        /// <summary>
        /// Returns true if the feedback is a custom feedback.
        /// </summary>
        /// <param name="feedback"></param>
        /// <returns></returns>
        private bool FeedbackIsCustom(IEncoderMotorFeedback feedback)
        {
            if (feedback.IsCustom)
            {
                return true;
            }
            return false;
        }
    }
}
