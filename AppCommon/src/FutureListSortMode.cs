namespace AppCommon
{
    /// <summary>
    /// Values of PreInitParam.FutureListSortMode (Environment.FLSort, an int); 0, the value when
    /// unset, is the default order.
    /// </summary>
    public static class FutureListSortMode
    {
        /// <summary>The mode this app starts with (App.ToPreInitParam); nothing reads FLSort yet.</summary>
        public const int NotSplitByCM = 1;
    }
}
