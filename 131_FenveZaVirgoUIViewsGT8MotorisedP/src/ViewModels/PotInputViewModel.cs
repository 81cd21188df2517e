using DigitalInput = FenveZa.Virgo.UI.Views.GT8.MotorisedPot.DigitalInputs.DigitalInput;
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.DigitalInputs;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Parameters;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels
{
    /// <summary>
    /// Base ViewModel for pot input views.
    /// </summary>
    public abstract class PotInputViewModel : ViewModelBase
    {
        #region Fields

        private IDigitalInput _selectedDigitalInput;
        private bool _isAlreadySelected;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PotInputViewModel"/> class.
        /// </summary>
        protected PotInputViewModel()
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the <see cref="PotInputViewModel.SelectedDigitalInput"/> is changed.
        /// </summary>
        public event EventHandler SelectedDigitalInputChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a caption to identify the input.
        /// </summary>
        public abstract string Caption { get; }

        /// <summary>
        /// Gets an icon path to use when the input is disabled.
        /// </summary>
        public abstract string DisableIconPath { get; }

        /// <summary>
        /// Gets an icon path to use when the input is enabled.
        /// </summary>
        public abstract string EnableIconPath { get; }

        /// <summary>
        /// Gets the collection of <see cref="IDigitalInput"/> items.
        /// </summary>
        public ICollection<IDigitalInput> DigitalInputs { get; private set; }

        /// <summary>
        /// Gets the parameter used to control the selection of the input.
        /// </summary>
        public IToolParameter MotorisedPotInputParameter { get; private set; }

        /// <summary>
        /// Gets or sets the selected digital input item.
        /// </summary>
        public IDigitalInput SelectedDigitalInput
        {
            get { return _selectedDigitalInput; }

            set
            {
                // Acts only on a real change, so setting the same item again rewrites no parameter
                // and fires no event.
                if (_selectedDigitalInput != value)
                {
                    // discard the previous digital input so that we only hold the parameter selected
                    var previous = _selectedDigitalInput as DigitalInput;
                    // Items that are not DigitalInput, such as the null item, own no parameter, so
                    // nothing is reset or written for them.
                    if (previous != null)
                    {
                        previous.Parameter.Value = PValue.CreateUnknownPValue();
                    }

                    var current = value as DigitalInput;
                    if (current != null)
                    {
                        // Writing this pot input's PValue into the chosen input's parameter is
                        // what marks that input as assigned to it.
                        current.Parameter.Value = MotorisedPotInputParameterPValue;
                    }

                    _selectedDigitalInput = value;

                    // Copied to a local so a handler removed between the check and the call cannot
                    // leave it null.
                    var handler = SelectedDigitalInputChanged;
                    if(handler != null)
                    {
                        handler(this, new EventArgs());
                    }

                    RaisePropertyChanged(() => SelectedDigitalInput);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is already selected.
        /// </summary>     
        public bool IsAlreadySelected
        {
            get { return _isAlreadySelected; }

            internal set
            {
                // Acts only when the flag goes from true to false, that is when the duplicate
                // clears. The selected input's parameter then gets this pot input's PValue again.
                // Setting true writes nothing.
                if (_isAlreadySelected != value && !value)
                {
                    // discard the selected digital input so that we only hold the parameter selected
                    var current = SelectedDigitalInput as DigitalInput;
                    if (current != null)
                    {
                        current.Parameter.Value = MotorisedPotInputParameterPValue;
                    }
                }

                // The field is stored and change is raised on every call, even when unchanged.
                _isAlreadySelected = value;
                RaisePropertyChanged(() => IsAlreadySelected);
            }
        }

        /// <summary>
        /// Gets the value of the parameter that controls the selection of the input.
        /// </summary>
        internal PValue MotorisedPotInputParameterPValue { get; private set; }

        /// <summary>
        /// Gets the name of the parameter to use for the pot input.
        /// </summary>
        internal abstract string PotInputParameterName { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Initialises the parameters.
        /// </summary>
        /// <param name="mainViewModel">The MotorisedPotMainViewModel.</param>
        internal void Initialise(MotorisedPotMainViewModel mainViewModel)
        {
            // This parameter is live, unlike the cached parameters of the setup and scaling views.
            MotorisedPotInputParameter = new LiveMotorisedPotParameter(PotInputParameterName, mainViewModel.ViewDevice);
            // Any digital input parameter holding this PValue counts as routed to this pot input.
            MotorisedPotInputParameterPValue = ParameterNumber.CreatePValue(
                                                MotorisedPotInputParameter.MenuNumber,
                                                MotorisedPotInputParameter.Number,
                                                3);

            // The collection comes from the main view model, so every pot input works on the same
            // items. It must be set before InitialiseSelectedDigitalInputItem, which walks it.
            DigitalInputs = mainViewModel.DigitalInputs;
            InitialiseSelectedDigitalInputItem();

            mainViewModel.AddValidParameter(MotorisedPotInputParameter);

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Initialises the selected digital input item and subscribes to the event to listen for changes in the parameter value.
        /// </summary>
        private void InitialiseSelectedDigitalInputItem()
        {
            // Subscribe to event
            foreach (var digitalInputParameter in DigitalInputs.Where(i => i is DigitalInput).Cast<DigitalInput>().Select(di => di.Parameter))
            {
                // Handlers are added on each Initialise call and never removed here, so a second
                // call subscribes twice.
                digitalInputParameter.ParameterValueChanged += OnDigitalInputParameter_ParameterValueChanged;

                // If several inputs already hold this PValue, each match updates the selection in
                // turn and the last one found remains selected.
                if (digitalInputParameter.Value.Equals(MotorisedPotInputParameterPValue))
                {
                    this.UpdateSelectedDigitalInputItem(digitalInputParameter);
                }
            }

            // With no input holding this PValue, the NullDigitalInput item is selected. If the
            // collection has none, the selection stays null.
            if (this.SelectedDigitalInput == null)
            {
                this.SelectedDigitalInput = this.DigitalInputs.FirstOrDefault(i => i is NullDigitalInput);
            }
        }

        /// <summary>
        /// Occurs when the parameter value changes.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDigitalInputParameter_ParameterValueChanged(object sender, DriveViewCommon.Parameters.Events.ParameterValueChangedEventArgs e)
        {
            // Only a change to this pot input's PValue moves the selection. Other values written
            // to a parameter leave it as it is.
            if (e.NewValue.Equals(MotorisedPotInputParameterPValue))
            {
                // A sender that is not a CachedToolParameter gives null, which
                // UpdateSelectedDigitalInputItem ignores.
                var parameter = sender as DriveViewCommon.Parameters.CachedToolParameter;
                this.UpdateSelectedDigitalInputItem(parameter);
            }
        }

        /// <summary>
        /// Updates the selected digital input item to match the value of the parameter.
        /// </summary>
        /// <param name="digitalInputParameter">The digital input parameter.</param>
        private void UpdateSelectedDigitalInputItem(IParameter digitalInputParameter)
        {
            if (digitalInputParameter != null)
            {
                // Selects the item whose Value equals the parameter's value. With no match the
                // selection becomes null, and the setter then resets the previous input's
                // parameter to an unknown value.
                this.SelectedDigitalInput = this.DigitalInputs.FirstOrDefault(i => i.Value.Equals(digitalInputParameter.Value));
            }
        }

        #endregion
    }
}
