namespace Talmevel.UI
{
    /// <summary>
    /// A class and/or method for validating text in a TextBox.
    /// </summary>
    public interface ITextValidator
    {
        /// <summary>
        /// Returns whether the text is valid.
        /// </summary>
        /// <returns><c>true</c> if text is valid, <c>false</c> if text is invalid.</returns>
        bool IsValid();
    }
}
