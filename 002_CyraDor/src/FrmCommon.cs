namespace CyraDor
{
    /// <summary>
    /// Conversioni comuni ai campi di testo delle finestre.
    /// </summary>
    internal static class FrmCommon
    {
        /// <summary>
        /// Text of a field as a short; text that is not a short gives 0.
        /// </summary>
        internal static short textToShort(string text)
        {
            short value;
            return short.TryParse(text, out value) ? value : (short)0;
        }
    }
}
