namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations;
    using FenveZa.Virgo.Views.Options.SafetyViews.Dialogs;

    /// <summary>
    ///     A view for editing the CIP Safety configuration
    /// </summary>
    public partial class NetworkCipSafetyView
    {
        private NetworkCipSafety _networkConfig;

        /// <summary>
        ///     Initializes a new instance of the <see cref="NetworkCipSafetyView" /> class.
        /// </summary>
        public NetworkCipSafetyView()
        {
            InitializeComponent();

            // DataContext is read once on load; a later DataContext change is not picked up, and a
            // click before load finds no configuration.
            Loaded += delegate
            {
                // Becomes null when the DataContext is not a NetworkCipSafety, and the edit
                // handlers then throw on access.
                this._networkConfig = this.DataContext as NetworkCipSafety;
            };
        }

        /// <summary>
        /// Called when target SNN edit button is clicked
        /// </summary>
        /// <param name="sender">Control which triggered this handler</param>
        /// <param name="args">Event arguments</param>
        public void OnEditTargetSnn(object sender, System.EventArgs args)
        {
            CipSnnEditorDialog dialog = new CipSnnEditorDialog();

            // The dialog starts from the stored value read as an unsigned 64-bit number.
            dialog.SnnValue = _networkConfig.TargetSnn.Value.AsULong;
            bool? result = dialog.ShowDialog();

            // Only an explicit OK (true) writes back; cancel and close return false or null and
            // leave the parameter unchanged.
            if (result == true)
            {
                _networkConfig.TargetSnn.Value = dialog.SnnValue;
            }
        }

        /// <summary>
        /// Called when originator SNN edit button is clicked
        /// </summary>
        /// <param name="sender">Control which triggered this handler</param>
        /// <param name="args">Event arguments</param>
        public void OnEditOriginatorSnn(object sender, System.EventArgs args)
        {
            CipSnnEditorDialog dialog = new CipSnnEditorDialog();

            dialog.SnnValue = _networkConfig.OriginatorSnn.Value.AsULong;
            // Marks the dialog as editing the originator number rather than the target one.
            dialog.IsOriginatorSnn = true;
            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                _networkConfig.OriginatorSnn.Value = dialog.SnnValue;
            }
        }
    }
}
