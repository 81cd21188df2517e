namespace FenveZa.Setup.Tools {
    using FenveZa.Devices;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Tool descriptors for one workspace drive, arranged as a tree of parents and children.
    /// </summary>
    public interface IToolCollection : IEnumerable<IToolInfo> {

        IWorkspaceDrive WorkspaceDrive { get; }

        /// <summary>
        /// Sections are requested on behalf of a specific tool, identified by its guid.
        /// </summary>
        IEnumerable<IToolSection> GetSections(Guid requestingToolGuid);

        /// <summary>
        /// Builds the tools from the given factory type.
        /// </summary>
        void PopulateTools<TToolFactory>() where TToolFactory : IToolFactory;

        IToolInfo FindTool(Guid guid);

        /// <summary>
        /// Use this overload when the same tool guid can exist once per associated device.
        /// </summary>
        IToolInfo FindTool(Guid guid, IDevice associatedDevice);

        /// <summary>
        /// Returns all the tools in the system that can be found by recursively traversing through
        /// the collection. This function avoids recursion and is safer when carrying out bulk manipulations.
        /// </summary>
        IEnumerable<IToolInfo> Tools { get; }
    }
}
