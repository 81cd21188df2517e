namespace FenveZa.Services.Help {
    /// <summary>
    /// A panel that shows the help of one object.
    /// </summary>
    public interface IHelpPanel {

        object HelpObject { get; set; }

        void Show();
    }
}
