namespace Jalmebex.PhonoWriter.Core.Enumerations
{
    /// <summary>
    /// The languages of the dictionary; each value is the language's id in the database.
    /// </summary>
    public enum LanguagesEnum
    {
        /// <summary>
        /// These numbers are stored ids, and Language.Id is cast to this enum; renumbering breaks
        /// both.
        /// </summary>
        French = 1,
        German = 2,
        English = 3,
        Spanish = 4,
        Italian = 5
    }
}
