/// <summary>
/// The string decoder that obfuscated code calls. Hidden strings are not decoded in this build: the text is returned
/// as it is given.
/// </summary>
internal static class Module
{
    internal static string DecodeString(string text, int key)
    {
        return text;
    }
}
