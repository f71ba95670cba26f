namespace ElnoRex.Views.Kantan
{
    /// <summary>
    /// A binding context that carries the context of a page's list: KantanSearchResultView binds its
    /// result list to Context when it is given one.
    /// </summary>
    public class DataView
    {
        public object Context { get; set; }
    }
}
