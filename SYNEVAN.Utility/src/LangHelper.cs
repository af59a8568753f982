namespace SYNEVAN.Utility
{
    /// <summary>
    /// Text lookup for the user interface. The program has one language, so texts are used as
    /// written.
    /// </summary>
    public static class LangHelper
    {
        /// <summary>
        /// Returns the given text unchanged.
        /// </summary>
        public static string GetText(string text)
        {
            return text;
        }
    }
}
