namespace FenveZa.Identification
{
    using FenveZa.Connection;

    /// <summary>
    /// Should be called when the object is fully identified, has failed identification or when identification timed out. 
    /// </summary>
    /// <param name="sender">
    /// Identifier sending the response.
    /// </param>
    /// <param name="address">
    /// The comms address.
    /// </param>
    /// <param name="result">
    /// The result.
    /// </param>
    public delegate void IdentificationComplete(object sender, CommsAddress address, IdentificationStatus result);
}
