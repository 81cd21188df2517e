namespace RENLEZA.Aoi.ContextHelp {
    /// <summary>
    /// Used on WPF User Controls.
    /// Provides the context help id segment just for its context.
    /// If used in a nested context it is possible to get the user control you are nested in via a call to <see cref="ICompositeContextHelper.GetContextHelpId"/> passing in Sender.
    /// This will then query the nested parent user control for the whole context help id.
    /// </summary>
    public interface IContextHelpViewer {
        /// <summary>
        /// The help id used to access the user control documentation. The string is used to access the application configurations that 
        /// correspond to the url of the required documentation on the site.
        /// </summary>
        string HelpId { get; }
    }
}
