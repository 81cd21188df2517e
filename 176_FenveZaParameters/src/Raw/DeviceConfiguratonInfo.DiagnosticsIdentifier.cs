namespace FenveZa.Parameters.Raw
{
    internal partial class DeviceConfiguratonInfo
    {
        /// <summary>
        /// The product name, which the device health data falls back on when no device plug-in
        /// gives a diagnostics identifier.
        /// </summary>
        public string GetDiagnosticsIdentifier()
        {
            return Classifier?.Product?.Name;
        }
    }
}
