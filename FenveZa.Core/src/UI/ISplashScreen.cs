namespace FenveZa.Core.UI
{
    /// <summary>
    /// The splash window the host shows while the application starts.
    /// </summary>
    public interface ISplashScreen
    {
        void Show();

        void Hide();
    }
}
