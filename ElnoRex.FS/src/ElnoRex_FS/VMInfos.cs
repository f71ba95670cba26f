/*
 * Builds view models for the app's screens and exposes the view lists held by ViewRegistry, as
 * nested classes of the static VMInfos class. Each factory class derives from FSharpFunc, so F#
 * code can call it as an ordinary function value. Each factory takes an optional JSON token and
 * builds a new ViewModelBase on every Invoke. Most ignore the token and build either a WebViewVM
 * aimed at one WebViewMoveTo target or a view model type of their own. The three container
 * factories pass the token on to ContainerUtil.toContainerF, together with a tab list read through
 * this class's properties. The action classes unpack a six-item tuple into a call on
 * OrderTypeSeleUtil or ModelCommonUtil and are handed to the search view models when those are
 * built.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using static ElnoRex_FS.webViewUtil;
using App.OrderFlow;

namespace ElnoRex_FS
{
    /// <summary>
    /// Static, so members are reached as VMInfos.X with no instance; customVMInfos is the one
    /// public member, and the tab lists and nested classes are internal, so only code in this
    /// assembly can use them.
    /// </summary>
    public
    static class VMInfos 
    {
        /// <summary>
        /// Reads ViewRegistry.AllViews on every access instead of caching it, so callers always get
        /// whatever that member yields at the time of the call.
        /// </summary>
        public static MELSALIN.Model.VMInfo[] customVMInfos
        {
            get { return ViewRegistry.AllViews; }
        }

        /// <summary>
        /// Tab names that IndexContainerFactory passes to the container builder; an FSharpList is
        /// immutable, so callers cannot change the registry's list through this property.
        /// </summary>
        internal static FSharpList<string> IndexViewTabs
        {
            get { return ViewRegistry.TradeInfoTabViews; }
        }

        /// <summary>
        /// Tab names for PositionListContainerFactory, taken from ViewRegistry.AccountTabViews each
        /// time it is read.
        /// </summary>
        internal static FSharpList<string> PositionListViewTabs
        {
            get { return ViewRegistry.AccountTabViews; }
        }

        /// <summary>
        /// Tab names for SymbolSearchContainerFactory, taken from ViewRegistry.SymbolSearchTabViews
        /// each time it is read.
        /// </summary>
        internal static FSharpList<string> SymbolSearchViewTabs
        {
            get { return ViewRegistry.SymbolSearchTabViews; }
        }

        /// <summary>
        /// Ignores its token: every call builds a new WebViewVM whose WebViewParam names
        /// OnlineNyukin and whose second argument is null. Each web view factory from here through
        /// SecTransferViewFactory has this same shape and differs only in the WebViewMoveTo value
        /// it passes.
        /// </summary>
        internal sealed class OnlineDepositViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            /// <summary>
            /// F# applies an FSharpFunc by calling Invoke, so overriding it is what makes this
            /// object usable as a function from FSharpOption&lt;JToken&gt; to ViewModelBase.
            /// </summary>
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.OnlineNyukin)
                          , null
                        );
            }
        }

        /// <summary>
        /// Same shape as OnlineDepositViewFactory, with ShukkinIrai as the target.
        /// </summary>
        internal sealed class WithdrawalRequestViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.ShukkinIrai) 
                          , null
                        );
            }
        }

        internal sealed class DepositWithdrawalInquiryViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.NyuuSyukkinSyoukai) 
                          , null
                        );
            }
        }

        internal sealed class TransferDepositWithdrawViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.FurikaeNyushukkin) 
                          , null
                        );
            }
        }

        /// <summary>
        /// Same shape as the other web view factories, with the Simulator target; a Some token has
        /// no effect on the page.
        /// </summary>
        internal sealed class SimulatorViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.Simulator) 
                          , null
                        );
            }
        }

        internal sealed class ReceiptTransferInquiryViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.SinaUkeSinaWatasiSyoukai) 
                          , null
                        );
            }
        }

        internal sealed class TransactionViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.Transaction) 
                          , null
                        );
            }
        }

        internal sealed class ChangePointViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.ChangePoint) 
                          , null
                        );
            }
        }

        /// <summary>
        /// The AccountInfo target is passed through WebViewParam just like the others; the null
        /// second argument is kept for every web view factory.
        /// </summary>
        internal sealed class AccountInfoViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.AccountInfo) 
                          , null
                        );
            }
        }

        internal sealed class IpoOfferViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.IpoOffer) 
                          , null
                        );
            }
        }

        internal sealed class IpoHistoryViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.IpoHistory) 
                          , null
                        );
            }
        }

        internal sealed class InvestInfoViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.InvestInfo) 
                          , null
                        );
            }
        }

        internal sealed class SecTransferViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new WebViewVM( 
                            new WebViewParam(WebViewMoveTo.SecTransfer) 
                          , null
                        );
            }
        }

        /// <summary>
        /// The factories from here on build dedicated view models with no arguments, so the token,
        /// even when Some, does not affect the result.
        /// </summary>
        internal sealed class AccountAssetSummaryViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new MELSALIN.Model.AccountAssetSummaryVM();
            }
        }

        internal sealed class ChangedSymbolJpViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new MELSALIN.Model.ChangedSymbolVMJp();
            }
        }

        internal sealed class ChangedSymbolUsViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new MELSALIN.Model.ChangedSymbolVMUs();
            }
        }

        /// <summary>
        /// This type comes from ElnoRex.FS, while the factories around it build types from
        /// MELSALIN.Model; the namespace prefix is written out in full because both are in use.
        /// </summary>
        internal sealed class ExchangeSymbolListViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new ElnoRex.FS.ExchangeSymbolListVM();
            }
        }

        internal sealed class CfdRateSymbolListViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new MELSALIN.Model.CfdRateSymbolListVM();
            }
        }

        /// <summary>
        /// Unlike the plain factories, this one forwards jtOpt, so whatever the token holds reaches
        /// toContainerF. The tab list is read through IndexViewTabs on each call, so it matches
        /// ViewRegistry.TradeInfoTabViews at that moment.
        /// </summary>
        internal sealed class IndexContainerFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jtOpt)
            {
                // The first argument is the non-empty prefix "IndexViewInfo_: ", while the
                // position list and symbol search containers pass an empty string; the third
                // argument is the view name "IndexView".
                return MELSALIN.Model.ContainerUtil.toContainerF("IndexViewInfo_: "
                                                          , VMInfos.IndexViewTabs
                                                          , "IndexView"  
                                                          , jtOpt
                                                          );
            }
        }

        internal sealed class PositionListContainerFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jtOpt)
            {
                // Same call shape as IndexContainerFactory, with an empty first argument, the
                // account tab list and the view name "PositionListView".
                return MELSALIN.Model.ContainerUtil.toContainerF("", VMInfos.PositionListViewTabs, "PositionListView", jtOpt);
            }
        }

        internal sealed class SymbolSearchContainerFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jtOpt)
            {
                // Same call shape again, with an empty first argument, the symbol search tab list
                // and the view name "SymbolSearchView"; the token is forwarded unchanged.
                return MELSALIN.Model.ContainerUtil.toContainerF("", VMInfos.SymbolSearchViewTabs, "SymbolSearchView", jtOpt);
            }
        }

        /// <summary>
        /// A tupled F# function value: its six arguments arrive packed in one System.Tuple, which
        /// holds up to seven items, and are unpacked in order. The item order must therefore match
        /// the parameter order of overwrapOrdTypeSele.
        /// </summary>
        internal sealed class OrderTypeSelectionAction : FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit>
        {
            public override Unit Invoke(Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string> tuple)
            {
                // The generic argument is ViewModelBase, so any view model can be passed as the
                // first item.
                MELSALIN.Model.OrderTypeSeleUtil.overwrapOrdTypeSele<ViewModelBase>(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, tuple.Item6);
                // Compiled F# code represents the unit value as null, so returning null is how
                // this function returns ().
                return null;
            }
        }

        internal sealed class SymbolKeywordSearchViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                // Passes the token through and gives each new view model its own
                // OrderTypeSelectionAction; the two false values fill the second and fourth
                // constructor parameters.
                return new MELSALIN.Model.SymbolKeywordSearchVM(jt, false, new OrderTypeSelectionAction(), false);
            }
        }

        internal sealed class AccountCommissionViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new MELSALIN.Model.AccountCommissionVM();
            }
        }

        internal sealed class SettlementSymbolListViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new MELSALIN.Model.SettlementSymbolListVM();
            }
        }

        internal sealed class HomeKantanViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                // HomeKantanVM comes from ElnoRex.FS.Model, not from MELSALIN.Model like
                // KantanSearchVM below.
                return new ElnoRex.FS.Model.HomeKantanVM();
            }
        }

        internal sealed class KantanSearchViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new MELSALIN.Model.KantanSearchVM();
            }
        }

        internal sealed class SimpleOrderHistoryTabViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                // This factory and the next two build ElnoRex.FS types with no arguments, so each
                // call yields a new view model that takes no part of the token.
                return new ElnoRex.FS.SimpleOrderHistoryTabVM();
            }
        }

        internal sealed class SimpleSymbolListViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new ElnoRex.FS.SimpleSymbolListVM();
            }
        }

        internal sealed class SimpleMorePageViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                return new ElnoRex.FS.SimpleMorePageVM();
            }
        }

        /// <summary>
        /// Unpacks its tuple the same way as OrderTypeSelectionAction but forwards the six items to
        /// ModelCommonUtil.navToDetail, with the first item typed as ViewModelBase.
        /// </summary>
        internal sealed class NavToDetailAction : FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit>
        {
            public override Unit Invoke(Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string> tuple)
            {
                ModelCommonUtil.navToDetail<ViewModelBase>
                                          (
                                           tuple.Item1  //themeResultVM
                                          ,tuple.Item2  //seq
                                          ,tuple.Item3  //symbol
                                          ,tuple.Item4  //prodType
                                          ,tuple.Item5  //ex
                                          ,tuple.Item6  //rateOrLossSign
                                          );
                return null;
            }
        }

        internal sealed class SymbolSearchViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                // Forwards the token, with NavToDetailAction as the callback;
                // SymbolKeywordSearchViewFactory differs by passing OrderTypeSelectionAction, and
                // it has one more false flag.
                return new MELSALIN.Model.SymbolSearchVM(jt, false, new NavToDetailAction());
            }
        }

        /// <summary>
        /// The first tuple item is typed as SymbolSearchThemeResultVM instead of ViewModelBase, so
        /// this action only accepts tuples whose first item has that type, and navToDetail is
        /// instantiated with it.
        /// </summary>
        internal sealed class NavToSymbolSearchThemeDetailAction : FSharpFunc<Tuple<SymbolSearchThemeResultVM, SecT, string, string, ExchangeCode, string>, Unit>
        {
            public override Unit Invoke(Tuple<SymbolSearchThemeResultVM, SecT, string, string, ExchangeCode, string> tupledArg)
            {
                ModelCommonUtil.navToDetail<SymbolSearchThemeResultVM>
                                          (
                                           tupledArg.Item1  //themeResultVM
                                          ,tupledArg.Item2  //seq
                                          ,tupledArg.Item3  //symbol
                                          ,tupledArg.Item4  //prodType
                                          ,tupledArg.Item5  //ex
                                          ,tupledArg.Item6  //rateOrLossSign
                                          );
                // Returns the unit value as null, as the other actions do.
                return null;
            }
        }

        internal sealed class SymbolSearchThemeViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                // Unlike the other search factories, the theme view model gets no token; only the
                // navigation action is passed to it.
                return new ElnoRex.FS.SymbolSearchThemeVM(new NavToSymbolSearchThemeDetailAction());
            }
        }

        internal sealed class OrderSymbolSelectViewFactory : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            public override ViewModelBase Invoke(FSharpOption<JToken> jt)
            {
                // Ignores the token and returns a new OrderSymbolSelectVM on each call.
                return new ElnoRex.FS.OrderSymbolSelectVM();
            }
        }
    }
}
