/*
 * Turns a RowPrice value into display text for a board row, choosing the result by the numeric tag
 * of its case. rowPriceStr does all the formatting: the price in the tag 0 case goes through
 * ModelCommonUtil.priceStr at the given decimal scale, and every other case becomes a fixed label.
 * confirmRowPriceStr reuses that text and adds a prefix to the tag 0 case only.
 */
namespace MELSALIN.Model
{
    using Microsoft.FSharp.Core;
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class BoardCommonUtil
    {
        /// <summary>
        /// The argument counts let F# callers apply decScale and rp separately, as curried
        /// arguments.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
        public static string rowPriceStr(int decScale, RowPrice rp)
        {
            // Only tag 0 carries a price, so decScale has no effect for any other case.
            if ((rp).Tag == 0) {
                             RowPrice.RPSasi a = (RowPrice.RPSasi)rp;
                                                                   return ModelCommonUtil.priceStr(decScale, a.item);
            }
                else {
                      if ((rp).Tag == 2) {
                                              return "OVER";
                                       }
                                 else {
                                       if ((rp).Tag == 3) {
                                                              return "UNDER";
                                                          }
                                                     else {
                                                           if ((rp).Tag == 4) {
                                                                                  return "-";
                                                           }
                                                       else {
                                                                              // Tag 1 and any tag above 4 fall through to this
                                                                              // label.
                                                                              return "成行";
                                                            }
                                        }
                                  }
                 }
        }

        [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
        public static string confirmRowPriceStr(int decScale, RowPrice rp)
        {
            var a = BoardCommonUtil.rowPriceStr(decScale, rp);
                                                              // Checks the tag again after formatting, so only
                                                              // priced text gets the prefix and the fixed labels
                                                              // pass through unchanged.
                                                              if ((rp).Tag == 0) {
                                                                                     return "指値" + a;
                                                                                 }
                                                            else {
                                                                  return a;
                                                             }
        }
    }
}
