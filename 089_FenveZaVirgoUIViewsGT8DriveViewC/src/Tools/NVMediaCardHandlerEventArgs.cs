namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    ///     An argument for whenever a change is made to NV memory
    /// </summary>
    public class NVMediaCardHandlerEventArgs : EventArgs
    {
        /// <summary>
        /// A collection of files present on NV memory.
        /// </summary>
        public readonly ObservableCollection<string> Files;

        /// <summary>
        /// Initializes a new instance of the <see cref="NVMediaCardHandlerEventArgs"/> class. 
        /// </summary>
        /// <param name="files">The files present on NV memory.</param>
        public NVMediaCardHandlerEventArgs(ObservableCollection<string> files)
        {
            // The same collection instance is kept, so handlers see any later changes made to it.
            this.Files = files;
        }
    }
}
