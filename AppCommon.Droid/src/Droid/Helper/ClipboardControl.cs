using Android.Content;

namespace AppCommon.Droid.Helper
{
    /// <summary>
    /// Puts text on the system clipboard as plain text, replacing what was there.
    /// </summary>
    public static class ClipboardControl
    {
        public static void CopyToClipboad(string str)
        {
            var clipboard = (ClipboardManager)Android.App.Application.Context.GetSystemService(Context.ClipboardService);
            clipboard.PrimaryClip = ClipData.NewPlainText(string.Empty, str);
        }
    }
}
