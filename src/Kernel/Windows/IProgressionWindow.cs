namespace Jalmebex.PhonoWriter.Shared.Windows
{
    public interface IProgressionWindow : IWindow
    {
        /// <summary>
        /// HttpUtil.Download reports its progress on a 0 to 100 scale.
        /// </summary>
        void Update(double progression, string message);
    }
}
