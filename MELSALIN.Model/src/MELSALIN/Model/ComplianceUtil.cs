using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    /// <summary>Opens the compliance screen (trading cautions and bans) of a symbol.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ComplianceUtil
    {
        public static Core.ViewModelBase GetComplVM(string symbol, ExchangeCode exchange)
        {
            return new ComplianceVM(symbol, exchange);
        }
    }
}
