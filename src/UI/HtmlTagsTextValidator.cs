using System;
using System.Text.RegularExpressions;

namespace Talmevel.UI
{
    /// <summary>
    /// Valid when the text holds no HTML tag, such as "&lt;b&gt;", "&lt;/p&gt;" or "&lt;!-- --&gt;"; a lone "&lt;" is allowed.
    /// </summary>
    public class HtmlTagsTextValidator : ITextValidator
    {
        private static readonly Regex HtmlTagRegex = new Regex(@"<[/!]?[a-zA-Z-][^>]*>");

        private readonly Func<string> _getText;

        public HtmlTagsTextValidator(Func<string> getText)
        {
            _getText = getText ?? throw new ArgumentNullException(nameof(getText));
        }

        public bool IsValid()
        {
            return !HtmlTagRegex.IsMatch(_getText() ?? string.Empty);
        }
    }
}
