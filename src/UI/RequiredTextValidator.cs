using System;

namespace Talmevel.UI
{
    /// <summary>
    /// Valid when the text holds more than white space.
    /// </summary>
    public class RequiredTextValidator : ITextValidator
    {
        private readonly Func<string> _getText;

        public RequiredTextValidator(Func<string> getText)
        {
            _getText = getText ?? throw new ArgumentNullException(nameof(getText));
        }

        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(_getText());
        }
    }
}
