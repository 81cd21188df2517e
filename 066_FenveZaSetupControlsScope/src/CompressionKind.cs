namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// How recorded values are compressed; the values follow ScopeDefinition.SelectedCompressionType.
    /// </summary>
    public enum CompressionKind
    {
        NoCompression = 0,
        Compression8Bit = 1,
        Compression16Bit = 2
    }
}
