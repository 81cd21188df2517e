/*
 * Registers the main parameter file extension with MEF, using the shared caption and description.
 * Unlike the custom list and macro entries, it links the extension to ParFileHandler, so files of
 * this type have a handler to load them.
 */
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Files;
using FenveZa.Services.Files.Extensions;
using FenveZa.Services.Parameters.DetailedParameterFile.Handler;
using System;
using System.ComponentModel.Composition;
using SR = FenveZa.Services.Parameters.DetailedParameterFile.Strings.SR;
namespace FenveZa.Services.Parameters.DetailedParameterFile.Extension
{
    [Export(typeof(IFileTypeExtensionInfo))]
    public class ParFileExtensionInfo : IFileTypeExtensionInfo
    {
        public string Extension => ParameterFileExtensions.ParameterFile;

        public string Caption => SR.VirgoParameterFile;

        public string Description => SR.VirgoParameterFileDescription;

        /// <summary>
        /// The handler is fetched from the container on every read and not cached. ParFileHandler
        /// is also exported under its own type, which is what allows it to be requested by concrete
        /// type here.
        /// </summary>
        public IFileTypeHandler Handler => IoC.TryGetInstance<ParFileHandler>();

        public Uri DisabledImageUri { get { throw new NotSupportedException(); } }

        public Uri EnabledImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/ParameterFileIcon.png");

        public Uri NewImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/NewParameterFileIcon.png");
    }
}
