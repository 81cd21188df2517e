using System.Resources;

namespace FenveZa.Setup.Resources.Common.Strings
{
    /// <summary>
    /// Gives the text of a CommonStrings key from the CommonStrings resources (current UI culture).
    /// </summary>
    public static class CommonStringsToStringConverter
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("FenveZa.Setup.Resources.Common.Strings.CommonStrings", typeof(CommonStringsToStringConverter).Assembly);

        public static string GetString(CommonStrings value)
        {
            return ResourceManager.GetString(value.ToString()) ?? value.ToString();
        }
    }
}
