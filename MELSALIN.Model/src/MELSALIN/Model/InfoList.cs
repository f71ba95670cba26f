using System;
using System.Reactive.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    /// <summary>
    /// Unread notice counts for the notices screen and the menu badge:
    /// the app registers one InfoListMgr, the menu
    /// shows TotalUnReadCntOb as a badge, and marking a notice read asks again for the count of
    /// its list (reqAll / reqIndi).
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class InfoList
    {
        /// <summary>
        /// The notices of one list (NotifyContentsType = the AllOrIndividual code, reference types
        /// 2 to 6, as InformationViewModel asks for them) that are not read yet.
        /// </summary>
        internal static string unreadQuery(AllOrIndividual t)
        {
            return "NotifyContentsType=" + ((int)t).ToString() + "&ReferenceTypes=2,3,4,5,6&_where=IsRead=false";
        }

        /// <summary>The number of entries of the reply's ResultList.</summary>
        internal static JsonParseUtil.JsonParser<int> unreadCntParser =
            JsonParseUtil.atAs<int>("ResultList", FuncConvert.FromFunc<JToken, int>(jt => jt is JArray arr ? arr.Count : 0));

        [Serializable]
        public class InfoListMgr
        {
            internal readonly CommonUtil.Subject<int> _allUnReadCntSub = new CommonUtil.Subject<int>(0);
            internal readonly CommonUtil.Subject<int> _indiUnReadCntSub = new CommonUtil.Subject<int>(0);

            /// <summary>An account's sign-in asks for the unread counts of both lists; any other user has none.</summary>
            public InfoListMgr()
            {
                MELSALIN.Services.resolve<CommonServices.ILoginMgr>().CurrentUserOb.Subscribe(u =>
                {
                    if (u is User.AccUser) { reqAll(); reqIndi(); }
                    else { _allUnReadCntSub.Value = 0; _indiUnReadCntSub.Value = 0; }
                });
            }

            public IObservable<int> AllUnReadCntOb => _allUnReadCntSub.AsObservable();
            public IObservable<int> IndiUnReadCntOb => _indiUnReadCntSub.AsObservable();

            /// <summary>Unread notices of both lists together.</summary>
            public IObservable<int> TotalUnReadCntOb =>
                System.Reactive.Linq.Observable.CombineLatest(_allUnReadCntSub.AsObservable(), _indiUnReadCntSub.AsObservable(), (a, i) => a + i);

            internal void req(AllOrIndividual t, CommonUtil.Subject<int> sub)
            {
                FSharpAsync<Unit> a = RestUtil.reqOnceBase("NotifyContents", unreadQuery(t), unreadCntParser,
                    FuncConvert.FromAction<int>(cnt => sub.Value = cnt), FuncConvert.FromAction(() => { }), false);
                FSharpAsync.StartImmediate(a, null);
            }

            /// <summary>Asks again for the unread count of the list of all notices.</summary>
            public void reqAll()
            {
                req(AllOrIndividual.All, _allUnReadCntSub);
            }

            /// <summary>Asks again for the unread count of the personal notices.</summary>
            public void reqIndi()
            {
                req(AllOrIndividual.Individual, _indiUnReadCntSub);
            }
        }
    }
}
