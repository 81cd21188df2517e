using System;
using FenveZa.Files;
using FenveZa.Services.Devices.Parameters;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    /// <summary>
    /// A custom list is a macro file saved with the custom list extension (the parameter listings'
    /// "send to custom list" writes them).
    /// </summary>
    public static class CustomListHelpers
    {
        public static bool IsCustomList(IExtendedParameterFile parameterFile)
        {
            return parameterFile?.FullPath != null
                   && parameterFile.FullPath.EndsWith(ParameterFileExtensions.CustomListFile, StringComparison.OrdinalIgnoreCase);
        }
    }
}
