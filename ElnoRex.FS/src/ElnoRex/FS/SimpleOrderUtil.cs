using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Common.CommonUtil;

namespace ElnoRex.FS
{
    /// <summary>
    /// Order checks of the simple ("kantan") order screen. Simple orders are always spot
    /// (genbutsu) orders, so the account-type rule is the spot rule of the normal order screen:
    /// a buy needs the general (spot) account type set in the user settings, a sell takes no
    /// account type from the settings.
    /// </summary>
    public static class SimpleOrderUtil
    {
        public static Check<AccountType> simpleOrdAccTChk(SimpleOrdMode mode, AccountType genAccT)
        {
            return Check<AccountType>.NewCheck(FSharpFunc<Unit, CheckResult<AccountType>>.FromConverter(_ =>
                !mode.IsSOMBuy ? CheckResult<AccountType>.NewChkSuc(AccountType.None)
                : genAccT == AccountType.None ? CheckResult<AccountType>.NewChkErr(AccountType.None, FSharpList<string>.Cons("現物口座区分", FSharpList<string>.Empty))
                : CheckResult<AccountType>.NewChkSuc(genAccT)));
        }
    }
}
