/*
 * Shows one news article with the securities tied to it, and hosts a pager of such articles.
 * NewsDetailVM fills up to two symbol labels from the article's symbol list when it is activated.
 * It can push a symbol's detail view, open the full related-symbol list as a bottom overlay, or
 * close its popup. Each of these goes out as a ViewMessage through GlobalDef.postVMsg, with the
 * view model as sender. NewsDetailContainerVM wraps a list of articles in a ViewContainerVM whose
 * pages build a NewsDetailVM when requested. It forwards activation, deactivation and disposal to
 * that container.
 */
using System;

using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using LanguagePrimitives = Microsoft.FSharp.Core.LanguagePrimitives;


namespace MELSALIN.Model
{
    using static MELSALIN.Common.CommonUtil;
    using static MELSALIN.Common.Log;
    using MELSALIN.Model.BaseDef;
    using MELSALIN.Model.Core;


    [Serializable]
    public class NewsDetailVM : MELSALIN.Model.Core.ViewModelBase
    {
        internal NewsItem item;
        internal bool closeBtnVis;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// The symbol subjects start empty and the count at zero; they stay that way until
        /// OnActivate calls setSymbolView.
        /// </summary>
        public NewsDetailVM(NewsItem item, bool closeBtnVis)
        {
            this.item = item;
            this.closeBtnVis = closeBtnVis;
            postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg(this, vMsg));
            _firstSymbol = new Subject<string>("");
            _secondSymbol = new Subject<string>("");
            _count = new Subject<int>(0);
        }

        public NewsItem Item
        {
            get {
            return item;
        } }
        internal Subject<string> _firstSymbol;
        public Subject<string> RelateSymbolFstSub
        {
            get {
            return _firstSymbol;
        } }
        internal Subject<string> _secondSymbol;
        public Subject<string> RelateSymbolSndSub
        {
            get {
            return _secondSymbol;
        } }
        internal Subject<int> _count;
        public Subject<int> CountSub
        {
            get {
            return _count;
        } }
        public ICommand FirstSymbolCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {
                firstSymbol();
            }));
        } }
        public ICommand SecondSymbolCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {
                secondSymbol();
            }));
        } }
        public ICommand RelatedSymbolCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {
                relatedSymbol();
            }));
        } }
        public bool CloseBtnVis
        {
            get {
            return closeBtnVis;
        } }
        public ICommand CloseCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {
                postVMsg.Invoke(ViewMessage.VMClosePopup);
            }));
        } }
        public override void OnActivate()
        {
            setSymbolView();
        }
        internal string getDispText(NewsSymbol item)
        {
            return FSharpFunc<string, string>.InvokeFast<string>(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s　%s")), item.symbolCode, item.symbolNameS);
        }

        internal void setSymbolView()
        {
            // Only counts 1 and 2 fill the labels; 0 or more than two leave both labels as they
            // were (empty on first activation), while CountSub still exposes the raw count.
            _count.Value = item.symbolList.Length;
            switch (_count.Value)
            {
                case 1: {
                        _firstSymbol.Value = getDispText(item.symbolList[0]);
                        break;
                    }
                case 2: {
                        _firstSymbol.Value = getDispText(item.symbolList[0]);

                        _secondSymbol.Value = getDispText(item.symbolList[1]);
                        break;
                    }

                default: {
                        break;
                    }
            }


        }
        //'シンボルViewModelに遷移データを渡す
        internal ViewModelBase toSymDVM(int i)
        {
            var sym = item.symbolList[i];
            // The exchange arrives as text and is parsed as an integer before the enum cast;
            // non-numeric text makes ParseInt32 throw, and the cast accepts any integer.
            ExchangeCode exchg = (ExchangeCode)LanguagePrimitives.ParseInt32(sym.exchange);
            return navUtil.getSymbolDetailVM.Invoke(sym.secT, sym.symbol, exchg, sym.symbolNameS, null);

        }

        internal void firstSymbol()
        {
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(toSymDVM(0)));
        }

        internal void secondSymbol()
        {
            // Requires at least two symbols; with only one, symbolList[1] is out of range.
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(toSymDVM(1)));
        }

        internal void relatedSymbol()
        {
            // Shows the complete symbol list as an overlay over the current view instead of
            // pushing it, so articles with more than two symbols still reach all of them.
            postVMsg.Invoke(ViewMessage.NewVMOverwrap(new NewsSymbolListViewModel(item), new BottomOverwrapVM()));
        }
    }

    [Serializable]
    public class NewsDetailContainerVM : MELSALIN.Model.Core.ViewModelBase, IDisposable
    {
        internal Subject<ViewContainerVM> _contVMSub;

        /// <summary>Pages through newsList, starting at the item whose id is id.</summary>
        public NewsDetailContainerVM(string id, System.Collections.Generic.List<NewsItem> newsList)
        {
            // Articles are converted in list order into an F# list of VMInfo pages; the remaining
            // container arguments are fixed: an empty string, true, an empty JSON parameter list
            // and two nulls.
            _contVMSub = new Subject<ViewContainerVM>(new ViewContainerVM("", Microsoft.FSharp.Collections.ListModule.OfSeq(System.Linq.Enumerable.Select(newsList, makeNewsItemVM)), id, true, Microsoft.FSharp.Collections.FSharpList<Tuple<string, Newtonsoft.Json.Linq.JToken>>.Empty, null, null));
        }

        public override void OnActivate()
        {
            // The subject's value may be null, so activation and deactivation are forwarded only
            // through ifContVMNotNull.
            ifContVMNotNull(f: FuncConvert.FromAction<ViewContainerVM>(cvm => cvm.OnActivate()));
        }
        public override void OnDeactivate()
        {
            ifContVMNotNull(f: FuncConvert.FromAction<ViewContainerVM>(cvm => cvm.OnDeactivate()));

        }
        public Subject<ViewContainerVM> ContainerVMSub
        {
            get {
            return _contVMSub;
        } }

        void IDisposable.Dispose()
        {
            // Disposal goes to the wrapped container only when the subject holds one.
            disposeContVMIfNeedBe();
        }
        internal VMInfo makeNewsItemVM(NewsItem ni)
        {
            // The page factory ignores its JSON argument and builds a new NewsDetailVM each time
            // it is invoked, so an unsupported openMethod throws only then, not when the VMInfo is
            // created.
            return new VMInfo(ni.id, ni.title, FuncConvert.FromFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, ViewModelBase>(_ =>
            {
                switch (ni.openMethod)
                {
                    case "detail": {
                            // The pager's page of one article: NewsDetailVM, the article view the
                            // app registers (NewsDetailView), its close button left to the pager.
                            return new NewsDetailVM(ni, false);
                        }

                    default: {
                            // The message names the article id and the unrecognised openMethod
                            // value.
                            throw new Exception(ni.id + " の openMethod未定義:" + ni.openMethod);
                        }
                }
            })
            );
        }

        internal void disposeContVMIfNeedBe()
        {
            // GenericEqualityIntrinsic is F# generic equality, used here as a null test on the
            // subject's current value.
            if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(_contVMSub.Value, null))
            {
                ((IDisposable)_contVMSub.Value).Dispose();
            }

        }

        /// <summary>
        /// Shared null guard for the lifecycle forwards; f is not called when no container is
        /// present.
        /// </summary>
        internal void ifContVMNotNull(FSharpFunc<ViewContainerVM, Unit> f)
        {
            if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(_contVMSub.Value, null))
            {
                f.Invoke(_contVMSub.Value);
            }

        }
    }
}
