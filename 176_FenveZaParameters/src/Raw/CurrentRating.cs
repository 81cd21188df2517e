namespace FenveZa.Parameters.Raw
{
    /// <summary>
    /// Drive duty rating; the numeric values are the stored codes.
    /// </summary>
    enum CurrentRating
    {
        /// <summary>
        /// Heavy: Overload of 150% for 60 seconds
        /// </summary>
        HeavyDuty = 0,

        /// <summary>
        /// Normal: Overload of 110% for 60 seconds
        /// </summary>
        NormalDuty = 1,

        FullScaleKc = 2
    }
}
