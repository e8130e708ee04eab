/*
 * Builds an IShareDialog from a suggested title string.
 */
namespace Talmevel.UI
{
    public interface IShareDialogFactory
    {
        IShareDialog CreateShareDialog(string suggestedTitle);
    }
}
