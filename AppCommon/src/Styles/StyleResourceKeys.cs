namespace AppCommon.Styles
{
    /// <summary>
    /// Keys of the shared styles. ElnoRex's ranking views name StyleResourceKeys.Base (as the alias
    /// StyleKey) and use none of its keys.
    /// </summary>
    public static class StyleResourceKeys
    {
        public static class Base
        {
        }
    }
}
