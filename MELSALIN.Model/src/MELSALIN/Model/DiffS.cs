/*
 * Turns a price update's absolute and percentage change into three styled texts: the change alone,
 * the percentage alone, and both together. Each text is held in a subject created with an empty
 * value, so readers get the latest text. update writes all three subjects on every call, and clear
 * resets them to empty.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using Trading.Orders;
using MU = MELSALIN.Model.ModelCommonUtil;

namespace MELSALIN.Model
{
    [Serializable]
    public class DiffS
    {
        /// <summary>
        /// Scale passed to MU.priceStr when formatting the absolute change; it starts at 0 and is
        /// only read here.
        /// </summary>
        internal int _decScale = 0;
        internal Common.CommonUtil.Subject<ModelCommonUtil.AttrStr> _diffSSub;
        internal Common.CommonUtil.Subject<ModelCommonUtil.AttrStr> _ratioSSub;
        internal Common.CommonUtil.Subject<ModelCommonUtil.AttrStr> _diffRatioSSub;

        public DiffS()
        {
            _diffSSub = new Common.CommonUtil.Subject<ModelCommonUtil.AttrStr>(ModelCommonUtil.AttrStr.Empty);
            _ratioSSub = new Common.CommonUtil.Subject<ModelCommonUtil.AttrStr>(ModelCommonUtil.AttrStr.Empty);
            _diffRatioSSub = new Common.CommonUtil.Subject<ModelCommonUtil.AttrStr>(ModelCommonUtil.AttrStr.Empty);
        }

        /// <summary>Empties the three texts, as before the first price update.</summary>
        internal void clear()
        {
            _diffSSub.Value = ModelCommonUtil.AttrStr.Empty;
            _ratioSSub.Value = ModelCommonUtil.AttrStr.Empty;
            _diffRatioSSub.Value = ModelCommonUtil.AttrStr.Empty;
        }

        internal void update(MELSALIN.Model.CommonType.SymbolInfoPrice p)
        {
            var InSubNull = p.changeOption;
            var TotalInSubNull = p.percentageChangeOption;
            // Both changeOption and percentageChangeOption must be present; if either is null,
            // control falls through to the dash placeholders below.
            if (InSubNull != null)
            {
                if (TotalInSubNull != null)
                {
                    decimal TotalInSub = TotalInSubNull.Value;
                    decimal InSub = InSubNull.Value;
                    // Only a positive change gets an explicit "+"; zero gets no sign, and a
                    // negative value is formatted as MU.priceStr returns it.
                    string diffText = string.Concat(InSub > 0m ? "+" : "", MU.priceStr(_decScale, InSub));
                    // The format takes a sign and a number text and appends a literal percent
                    // sign, because "%%" prints one "%".
                    FSharpFunc<string, FSharpFunc<string, string>> func = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s%s%%"));
                    var adapter = new Services.StringCurryAdapter(func);
                    // The ratio is rounded to two decimals, so a percentage change of 1.234
                    // becomes "+1.23%" and -0.5 becomes "-0.50%".
                    string ratioText = FSharpFunc<string, string>.InvokeFast<string>(adapter, TotalInSub > 0m ? "+" : "", TotalInSub.ToString("F2"));
                    Tuple<string, string> styles;
                    // Both style names are picked by the sign of the absolute change alone, so the
                    // ratio's style follows InSub even if the percentage has a different sign.
                    if (InSub > 0m)
                    {
                        styles = new Tuple<string, string>("SIADiffUp", "SIARatioUp");
                    }
                    else if (InSub < 0m)
                    {
                        styles = new Tuple<string, string>("SIADiffDown", "SIARatioDown");
                    }
                    else
                    {
                        styles = new Tuple<string, string>("SIADiffNormal", "SIARatioNormal");
                    }
                    string item = styles.Item2;
                    string item2 = styles.Item1;
                    string bracketedRatio = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("(%s)")).Invoke(ratioText);
                    // The combined text is two styled spans, the change and then the ratio in
                    // brackets, giving for example "(+1.23%)" after the change.
                    _diffRatioSSub.Value = MU.toAttrStr(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(diffText, item2), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(bracketedRatio, item), FSharpList<Tuple<string, string>>.Empty)));
                    _diffSSub.Value = MU.toAttrStr(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(diffText, item2), FSharpList<Tuple<string, string>>.Empty));
                    _ratioSSub.Value = MU.toAttrStr(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(ratioText, item), FSharpList<Tuple<string, string>>.Empty));
                    return;
                }
            }
            // When data is missing, every text shows "-" in the normal style, and the combined and
            // change-only subjects share the same value3 object.
            ModelCommonUtil.AttrStr value3 = MU.toAttrStr(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("-", "SIADiffNormal"), FSharpList<Tuple<string, string>>.Empty));
            ModelCommonUtil.AttrStr value2 = MU.toAttrStr(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("-", "SIARatioNormal"), FSharpList<Tuple<string, string>>.Empty));
            _diffRatioSSub.Value = value3;
            _diffSSub.Value = value3;
            _ratioSSub.Value = value2;
        }
    }
}
