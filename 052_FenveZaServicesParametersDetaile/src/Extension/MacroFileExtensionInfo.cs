/*
 * Registers the macro parameter file extension with MEF as an IFileTypeExtensionInfo. It shares
 * the parameter-file caption and description and points at macro-specific icons inside this
 * assembly.
 */
using FenveZa.Common.Utils;
using FenveZa.Files;
using FenveZa.Services.Files.Extensions;
using System;
using System.ComponentModel.Composition;
using SR = FenveZa.Services.Parameters.DetailedParameterFile.Strings.SR;
namespace FenveZa.Services.Parameters.DetailedParameterFile.Extension
{
    [Export(typeof(IFileTypeExtensionInfo))]
    public class MacroFileExtensionInfo : IFileTypeExtensionInfo
    {
        public string Extension => ParameterFileExtensions.MacroParameterFile;

        public string Caption => SR.VirgoParameterFile;

        public string Description => SR.VirgoParameterFileDescription;

        public IFileTypeHandler Handler => null;

        /// <summary>
        /// Reading the disabled icon always throws NotSupportedException; only the enabled and new
        /// icons are available.
        /// </summary>
        public Uri DisabledImageUri { get { throw new NotSupportedException(); } }

        public Uri EnabledImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/MacroFileIcon.png");

        public Uri NewImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/NewMacroFileIcon.png");
    }
}
