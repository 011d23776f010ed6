/*
 * Lists the ways a word can be fetched; TextFoundArgs carries one.
 */
namespace Jalmebex.PhonoWriter.Shared.Classes
{
    public enum FetchTypeEnum
    {
        Normal
    }
}
