using System;
using System.Collections.Generic;

namespace FenveZa.Connect.Extensions.Internal
{
    /// <summary>
    /// What became of an extension assembly the host found.
    /// </summary>
    public enum ExtensionStatus
    {
        Loaded,
        DuplicateId,
        Unsigned,
        Incompatible,
    }

    /// <summary>
    /// An extension assembly the host found.
    /// </summary>
    public interface IExtensionInfo
    {
        ExtensionStatus Status { get; }

        string Name { get; }

        string Description { get; }

        string Company { get; }

        string Version { get; }

        Version FileVersion { get; }

        Guid Guid { get; }

        bool IsSigned { get; }

        int ApiVersion { get; }

        Uri InfoUri { get; }
    }

    /// <summary>
    /// The host's list of extensions.
    /// </summary>
    public interface IExtensionsManager
    {
        IEnumerable<IExtensionInfo> Extensions { get; }

        void EnableExtension(Guid extension);

        void DisableExtension(Guid extension);
    }
}
