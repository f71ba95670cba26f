namespace MELSALIN.Model
{
    /// <summary>
    /// The guide (annai) settings module: only the api path that
    /// SymbolSearchVMBase compares its api against.
    /// </summary>
    public static class AnnaiJson
    {
        public static class ApiPath
        {
            /// <summary>The US stock symbol search, named like the domestic SearchSymbolKeywords.</summary>
            public const string usSymbolSearch = "SearchUsSymbolKeywords";
        }
    }
}
