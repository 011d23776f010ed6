namespace Jalmebex.PhonoWriter.Shared.Windows
{
    /// <summary>
    /// Every window the shared App exposes, such as AboutWindow, is typed by this interface.
    /// </summary>
    public interface IWindow
    {
        void Hide();

        void Show();

        void ShowDialog();
    }
}
