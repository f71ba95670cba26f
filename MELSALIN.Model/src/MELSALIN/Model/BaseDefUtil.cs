using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    /// <summary>
    /// Which group of securities a security type belongs to, read from the SecT numbering: index
    /// futures and options in the 100s and 900s, the TFX block from 10001 with Forex at 12000, and
    /// CFD from 12001 to 13000.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class BaseDefUtil
    {
        public static bool isFutureSecT(SecT st)
        {
            return st == SecT.NK225Sakimono || st == SecT.TOPIXSakimono || st == SecT.JPX400Sakimono
                || st == SecT.NK225SakimonoMini || st == SecT.TOPIXSakimonoMini;
        }

        public static bool isOptSecT(SecT st)
        {
            return st == SecT.NK225Option || st == SecT.TOPIXOption;
        }

        public static bool isDerivSecT(SecT st)
        {
            return isFutureSecT(st) || isOptSecT(st);
        }

        public static bool isTFXSecT(SecT st)
        {
            return (int)st > 10000 && (int)st <= (int)SecT.Forex;
        }

        public static bool isCFDSecT(SecT st)
        {
            return (int)st > (int)SecT.Forex && (int)st <= (int)SecT.CFD_RATE;
        }

        public static bool isTFXCFDSecT(SecT st)
        {
            return isTFXSecT(st) || isCFDSecT(st);
        }
    }
}
