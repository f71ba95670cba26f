/*
 * Drives the full-screen news reader that steps through a list of articles, plus the checkbox row
 * used by the news filter. NewsDetailViewModel keeps the shown article in _current and finds its
 * position in newsList by id. Each time an article is shown, it copies the date, bracketed
 * category, title, content and up to two symbol labels into ref-backed properties. It then raises
 * a read event with the article id and sets the step buttons from the position. PrevNewsCmd and
 * NextNewsCmd move one place through moveSeek, and the symbol commands open a detail view or the
 * related list. NewsRefineItem holds one filter key with a flag that NewsRefineVM reads on
 * confirm.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;


namespace MELSALIN.Model
{
    using static MELSALIN.Common.CommonUtil;
    using static MELSALIN.Common.Log;
    using MELSALIN.Model.Core;
    
    [Serializable]
    public class NewsDetailViewModel : MELSALIN.Model.Core.ViewModelBase
    {
        internal List<NewsItem> newsList;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal FSharpEvent<string> _onReadEvt;
        internal FSharpEvent<int> _onSetSymbolViewEvt;

        internal NewsItem _current;

        public NewsDetailViewModel(int index, List<NewsItem> newsList)
        {
            this.newsList = newsList;
            postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg(this, vMsg));
            _onReadEvt = new FSharpEvent<string>();
            _onSetSymbolViewEvt = new FSharpEvent<int>();
            // newsList[index] throws ArgumentOutOfRangeException for a position outside the list;
            // the displayed properties stay at their defaults until OnActivate.
            _current = newsList[index];
            // Each displayed property pairs an FSharpRef read by its getter with a setter function
            // from toProp, registered under the property's name; every write in this class goes
            // through that setter, never the ref.
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> udt = toProp("", "UpdDatetime");
            updDatetimeRef = udt.Item1;
            _setUdt = udt.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> cn = toProp("", "CategoryName");
            categoryNameRef = cn.Item1;
            _setCn = cn.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> tl = toProp("", "Title");
            titleRef = tl.Item1;
            _setTl = tl.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> ct = toProp("", "Content");
            contentRef = ct.Item1;
            _setCt = ct.Item2;
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> prev = toProp(false, "PrevBtnVisible");
            _prevBtnVisible = prev.Item1;
            setPrevBtnVisible = prev.Item2;
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> next = toProp(false, "NextBtnVisible");
            _nextBtnVisible = next.Item1;
            setNextBtnVisible = next.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> fst = toProp("", "NewsSymbolFirst");
            _newsSymbolFirst = fst.Item1;
            setNewsSymbolFirst = fst.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> snd = toProp("", "NewsSymbolSecond");
            _newsSymbolSecond = snd.Item1;
            setNewsSymbolSecond = snd.Item2;
        }

        /// <summary>
        /// A single article with no neighbours to step to.
        /// </summary>
        public NewsDetailViewModel(NewsItem item) : this(0, new List<NewsItem> { item })
        {
        }

        internal FSharpRef<string> updDatetimeRef;
        internal FSharpFunc<string, Unit> _setUdt;
        public String UpdDatetime
        {
            get {
            return updDatetimeRef.contents;
        } }
        internal FSharpFunc<string, Unit> _setCn;
        internal FSharpRef<string> categoryNameRef;
        public String CategoryName
        {
            get {
            return categoryNameRef.contents;
        } }
        internal FSharpRef<string> titleRef;
        internal FSharpFunc<string, Unit> _setTl;
        public String Title
        {
            get {
            return titleRef.contents;
        } }
        internal FSharpFunc<string, Unit> _setCt;
        internal FSharpRef<string> contentRef;
        public String Content
        {
            get {
            return contentRef.contents;
        } }
        public ICommand PrevNewsCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {

                // Prev moves to the higher index and Next to the lower one, matching the button
                // visibility set in setCurrentData.
                moveSeek(1);
            }));
        } }
        public ICommand NextNewsCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {
                moveSeek(-1);
            }));
        } }
        public override void OnActivate()
        {
            // Re-finds the current article by id instead of keeping an index, then shows it again,
            // which also raises the read event on every activation.
            setCurrentData(GetCurrentIndex());
        }
        public override bool HaveToLogin()
        {
            return true;
        }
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

        internal FSharpFunc<bool, Unit> setPrevBtnVisible;
        internal FSharpRef<bool> _prevBtnVisible;
        public bool PrevBtnVisible
        {
            get {
            return _prevBtnVisible.contents;
        } }

        internal FSharpFunc<bool, Unit> setNextBtnVisible;
        internal FSharpRef<bool> _nextBtnVisible;
        public bool NextBtnVisible
        {
            get {
            return _nextBtnVisible.contents;
        } }
        internal FSharpFunc<string, Unit> setNewsSymbolFirst;
        internal FSharpRef<string> _newsSymbolFirst;
        public string NewsSymbolFirst
        {
            get {
            return _newsSymbolFirst.contents;
        } }

        internal FSharpFunc<string, Unit> setNewsSymbolSecond;
        internal FSharpRef<string> _newsSymbolSecond;
        public string NewsSymbolSecond
        {
            get {
            return _newsSymbolSecond.contents;
        } }

        public event FSharpHandler<int> OnSetSymbolViewEvt
        {
            add
            {
                // Handlers receive the length of the current article's symbol list after the
                // symbol labels have been set.
                this._onSetSymbolViewEvt.Publish.AddHandler(value);
            }

            remove
            {
                this._onSetSymbolViewEvt.Publish.RemoveHandler(value);
            }
        }

        public IEvent<FSharpHandler<string>, string> OnReadEvent
        {
            get
            {
                return this._onReadEvt.Publish;
            }
        }

        internal void updateReadStatus(string id)
        {
            // Raised with the article id each time an article is shown, including re-showing on
            // activation and after every step.
            _onReadEvt.Trigger(id);

        }

        internal string getDispText(NewsSymbol item)
        {
            // This label uses the symbol field, unlike the single-article view's symbolCode,
            // joined to the short name by a full-width space.
            return FSharpFunc<string, string>.InvokeFast<string>(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s　%s")), item.symbol, item.symbolNameS);
        }

        internal void setSymbolView()
        {
            int __listLength = _current.symbolList.Length;
            // Counts other than 1 and 2 leave both labels holding whatever they held before; the
            // event below still reports the actual count.
            switch (__listLength)
            {
                case 1: {
                        setNewsSymbolFirst.Invoke(getDispText(_current.symbolList[0]));
                        break;
                    }
                case 2: {
                        setNewsSymbolFirst.Invoke(getDispText(_current.symbolList[0]));

                        setNewsSymbolSecond.Invoke(getDispText(_current.symbolList[1]));
                        break;
                    }

                default: {
                        break;
                    }
            }

            _onSetSymbolViewEvt.Trigger(__listLength);

        }

        internal string CategoryNameFormat(string cn)
        {
            // For example, "Markets" becomes "【Markets】".
            return $@"【{cn}】";
        }

        internal int GetCurrentIndex()
        {
            // -1 means _current's id is not in the list; the loop does not stop at the first
            // match, so duplicate ids resolve to the last index.
            int result = -1;
            int __copyTo = newsList.Count - 1;
            for (int i = 0; i <= __copyTo; i++)
            {
                if (string.Equals(newsList[i].id, _current.id))
                {
                    result = i;
                }
            }

            return result;

        }
        //'現在位置に該当するデータを設定
        internal void setCurrentData(int _curidx)
        {
            try
            {
                // Positions outside the list, including -1 from GetCurrentIndex, are ignored and
                // nothing changes.
                if (_curidx >= 0 & _curidx <= newsList.Count - 1)
                {
                    _current = newsList[_curidx];
                    _setUdt.Invoke(_current.updDateTime);
                    _setCn.Invoke(CategoryNameFormat(_current.categoryName));
                    _setTl.Invoke(_current.title);
                    _setCt.Invoke(_current.content);
                    setSymbolView();

                    // Raised after all texts and symbol labels are set, so read handlers see the
                    // new article already displayed.
                    updateReadStatus(_current.id);

                    // Prev shows unless this is the last index, Next unless it is index 0; with 5
                    // articles, index 2 shows both and index 4 only Next, and a one-article list
                    // hides both.
                    setPrevBtnVisible.Invoke(!(newsList.Count - 1 == _curidx));

                    setNextBtnVisible.Invoke(!(0 == _curidx));
                }

            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by a read or symbol event handler, is logged
                // at LTERR and swallowed; properties set before the failure keep their new values.
                string msg = ex.ToString();
                logF.Invoke(LogType.LTERR, msg);

            }

        }
        //'移動
        internal void moveSeek(int move)
        {
            // Example: with 3 articles and the current one at index 0, Next gives move -1, so
            // target -1 fails the check and nothing happens; Prev gives target 1 and shows that
            // article.
            int seek = GetCurrentIndex();
            if (seek + move >= 0 & seek + move <= newsList.Count - 1)
            {
                // _current is set here and set again inside setCurrentData from the same index.
                _current = newsList[seek + move];
                setCurrentData(seek + move);
            }

        }
        //'シンボルViewModelに遷移データを渡す
        internal ViewModelBase toSymDVM(int i)
        {
            // ToSymDetailPrm packs the five arguments getSymbolDetailVM takes, and they are passed
            // through in order.
            var prm = _current.symbolList[i].ToSymDetailPrm<string>();
            return navUtil.getSymbolDetailVM.Invoke(prm.Item1, prm.Item2, prm.Item3, prm.Item4, prm.Item5);

        }

        internal void firstSymbol()
        {
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(toSymDVM(0)));

        }

        internal void secondSymbol()
        {
            // Requires the current article to have at least two symbols; otherwise symbolList[1]
            // is out of range.
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(toSymDVM(1)));

        }

        internal void relatedSymbol()
        {
            // The overlay lists the symbols of the article currently shown, not the one the view
            // model was opened with.
            postVMsg.Invoke(ViewMessage.NewVMOverwrap(new NewsSymbolListViewModel(_current), new BottomOverwrapVM()));
        }
    }

    [Serializable]
    public class NewsRefineItem
    {
        internal string name;
        internal string key;
        internal Subject<bool> checkSubject;

        /// <summary>
        /// NewsRefineVM.buildItem creates each row with the display name, the filter key and a
        /// Subject seeded from the saved flag.
        /// </summary>
        internal NewsRefineItem(string name, string key, Subject<bool> checkSubject)
        {
            this.name = name;
            this.key = key;
            this.checkSubject = checkSubject;
        }
        public ICommand TapCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {
                // Flips only this row's Subject; NewsRefineVM copies the value into the setting on
                // OK and drops it on cancel.
                checkSubject.Value = !checkSubject.Value;
            }));
        } }
    }
}
