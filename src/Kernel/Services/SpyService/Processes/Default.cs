namespace Jalmebex.PhonoWriter.Shared.Services.SpyService.Processes
{
    /// <summary>
    /// The converter of the text of a process that has none of its own: the same text with plain spaces and line ends.
    /// The conversion keeps each character at its place.
    /// </summary>
    public class Default
    {
        public virtual string Convert(string text)
        {
            // Each replacement swaps one character for one, so a selection's positions still fit
            // the converted text. A CR LF becomes two line ends.
            return (text ?? string.Empty).Replace('\u00A0', ' ').Replace('\r', '\n');
        }
    }
}
