/*
 * Static initialization step that gives SuggestSymbol empty exchange and division string maps,
 * raising its staticInitLevel to 9, then 10.
 */
using System.Diagnostics;
using static MELSALIN.Model.Suggest;

namespace Trading.Orders
{
	internal static class SuggestSymbolInitializer
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int InitFlag;

		static SuggestSymbolInitializer()
		{
			SuggestSymbol._exchangeMap = Microsoft.FSharp.Collections.MapModule.Empty<string, string>();
			SuggestSymbol.staticInitLevel = 9;
			SuggestSymbol._divisionMap = Microsoft.FSharp.Collections.MapModule.Empty<string, string>();
			SuggestSymbol.staticInitLevel = 10;
		}
	}
}
