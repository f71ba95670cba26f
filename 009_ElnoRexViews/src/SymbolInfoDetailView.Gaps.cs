namespace ElnoRex.Views
{
    /// <summary>
    /// The constructor's start-up step, which the part names but did not ship: the view has no XAML
    /// of its own, so all it does is note in the app's log that the view was made.
    /// </summary>
    public partial class SymbolInfoDetailView
    {
        void LogViewInit() => MELSALIN.Common.Log.debug("SymbolInfoDetailView init");
    }
}
