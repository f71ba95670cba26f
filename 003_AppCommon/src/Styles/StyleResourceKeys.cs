namespace AppCommon.Styles
{
    /// <summary>
    /// Keys of the shared styles. ElnoRex's ranking views name StyleResourceKeys.Base (as the alias
    /// StyleKey) and use none of its keys; the part did not ship it.
    /// </summary>
    public static class StyleResourceKeys
    {
        public static class Base
        {
        }
    }
}
