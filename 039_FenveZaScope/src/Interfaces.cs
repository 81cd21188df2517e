namespace FenveZa.Scope
{
    using System.Collections.Generic;
    using FenveZa.Connection;

    /// <summary>
    /// Interface used by the communication manager to provide values to the recorder view model.
    /// </summary>
    public interface ISeriesDataConsumer
    {
        /// <summary>
        /// Provides a queue of values retrieved by the comms manager to the consumer.
        /// </summary>
        /// <param name="dataValues">One or more new values that the comms manager has retrieved.</param>
        public void ConsumeDataValues(IEnumerable<SeriesDataValues> dataValues);

        /// <summary>
        /// Indicate that there was an error.
        /// </summary>
        /// <param name="error">The type of error that occurred.</param>
        public void IndicateError(StopRecordingReason error);
    }

    /// <summary>
    /// Interface used to set up and control the running of the comms manager.
    /// </summary>
    public interface ISeriesDataProvider
    {
        /// <summary>
        /// Set the list of SeriesDataIDs that the provider will be asked to get values for.
        /// </summary>
        /// <param name="address">Address of the drive.</param>
        /// <param name="connectionSettings">Connection settings to use.</param>
        /// <param name="consumer">The object where values are to be stored.</param>
        /// <param name="sampleRate250UsPeriods">Sample rate for the comms request.</param>
        /// <param name="seriesDataIDs">Data to be monitored.</param>
        /// <param name="firmwareVersionMenu">Optional.  Firmware version for accessing menus.</param>
        /// <param name="firmwareVersionParameter">Optional.  Firmware version for accessing menu parameters.</param>
        public void StartProvidingValuesFor(SeriesAddress address, ConnectionSettings connectionSettings, ISeriesDataConsumer consumer, int sampleRate250UsPeriods, List<SeriesDataID> seriesDataIDs, int firmwareVersionMenu = -1, int firmwareVersionParameter = -1);

        /// <summary>
        /// Stop storing values in the object set by <see cref="StartProvidingValuesFor"/>.
        /// </summary>
        public void StopProvidingValues();
    }

    /// <summary>
    /// Interface used to provide access to the calculation values provided by a series of SeriesData.
    /// </summary>
    public interface IMathSeriesDataID
    {
        /// <summary>
        /// SeriesData for the left hand operand.
        /// </summary>
        public SeriesDataID SeriesLeft {  get; set; }

        /// <summary>
        /// SeriesData for the right hand operand.
        /// </summary>
        public SeriesDataID SeriesRight { get; set; }

        /// <summary>
        /// The kind of calculation being done.
        /// </summary>
        public SeriesOperator Operator { get; set; }
    }
}
