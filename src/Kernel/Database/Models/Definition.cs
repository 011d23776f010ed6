/*
 * Holds a definition's id and text as DefinitionsController reads them.
 */
namespace Jalmebex.PhonoWriter.Core.Database.Models
{
    public class Definition
    {
        public int Id { get; set; }

        public string Text { get; set; }
    }
}
