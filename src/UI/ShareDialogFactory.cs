namespace Talmevel.UI
{
    public class ShareDialogFactory : IShareDialogFactory
    {
        public IShareDialog CreateShareDialog(string suggestedTitle)
        {
            return new ShareDialog(suggestedTitle);
        }
    }
}
