namespace FenveZa.Setup.Controls.MotorAndFeedback.Filters
{
    /// <summary>
    /// A simple struct to store all the (parsed) values from the nameplate information and
    /// to make it easier to just pass the data around between the various private methods.
    /// </summary>
    internal struct ServoNameplate
    {
        /// <summary>
        /// Nullable fields leave a value null when the nameplate text does not give it.
        /// </summary>
        public int? FrameSize;
        public int? Voltage;
        public string StatorLength;
        public int? RatedSpeed;
        public int? BrakeType;
        public string ConnectionType;
        public string OutputShaft;
        public string FeedbackDevice;
        public string InertiaAndThermistorType;
    }
}
