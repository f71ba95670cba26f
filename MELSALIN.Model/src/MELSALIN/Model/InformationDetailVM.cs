using System;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using System.Windows.Input;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    #region InformationDetailGeneralVM

    /// <summary>
    /// Shows one general notice at a time from informationList, tracked by _current; each item
    /// shown is reported as read through OnReadEvent.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class InformationDetailGeneralViewModel : MELSALIN.Model.Core.ViewModelBase
    {
        internal List<InformationItem> informationList;

        internal FSharpEvent<string> _onReadEvt;

        internal InformationItem _current;

        internal FSharpRef<string> _startDateTime;

        internal FSharpFunc<string, Unit> _setSta;

        internal FSharpFunc<bool, Unit> _setImp;

        internal FSharpRef<bool> _hidden;

        internal FSharpRef<string> _title;

        internal FSharpFunc<string, Unit> _setTit;

        internal FSharpRef<string> _subTitle;

        internal FSharpFunc<string, Unit> _setSbTit;

        internal FSharpRef<bool> _subTitleHidden;

        internal FSharpFunc<bool, Unit> _setSbTitHdn;

        internal FSharpFunc<string, Unit> _setCon;

        internal FSharpRef<string> _content;

        internal FSharpFunc<bool, Unit> _setPrevBtnVisible;

        internal FSharpRef<bool> _prevBtnVisible;

        internal FSharpFunc<bool, Unit> _setNextBtnVisible;

        internal FSharpRef<bool> _nextBtnVisible;


        /// <summary>
        /// Always true, so this screen is only shown to a logged-in user.
        /// </summary>
        public override bool HaveToLogin()
        {
            return true;
        }

        public string StartDateTime
        {
            get
            {
                return _startDateTime.contents;
            }
        }

        public bool Hidden
        {
            get
            {
                return _hidden.contents;
            }
        }

        public string Title
        {
            get
            {
                return _title.contents;
            }
        }

        public string SubTitle
        {
            get
            {
                return _subTitle.contents;
            }
        }

        public bool SubTitleHidden
        {
            get
            {
                return _subTitleHidden.contents;
            }
        }

        public string Content
        {
            get
            {
                return _content.contents;
            }
        }

        /// <summary>
        /// Previous moves to the next higher index, so index 0 is the end the Next button walks
        /// toward.
        /// </summary>
        public ICommand PrevInfoCmd
        {
            get
            {
                return VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ => { this.moveSeek(1); return null; }));
            }
        }

        /// <summary>
        /// Next moves toward index 0, the opposite of PrevInfoCmd.
        /// </summary>
        public ICommand NextInfoCmd
        {
            get
            {
                return VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ => { this.moveSeek(-1); return null; }));
            }
        }

        public IEvent<FSharpHandler<string>, string> OnReadEvent
        {
            get
            {
                return _onReadEvt.Publish;
            }
        }

        public bool PrevBtnVisible
        {
            get
            {
                return _prevBtnVisible.contents;
            }
        }

        public bool NextBtnVisible
        {
            get
            {
                return _nextBtnVisible.contents;
            }
        }

        /// <summary>
        /// Redisplays the item held in _current; if it is no longer in the list, the index is -1
        /// and nothing changes.
        /// </summary>
        public override void OnActivate()
        {
            this._request();
        }

        internal void updateReadStatus(string id)
        {
            this._onReadEvt.Trigger(id);
        }

        /// <summary>
        /// Expects at least 12 leading digits laid out as yyyyMMddHHmm; characters after the
        /// twelfth are ignored and seconds are always 0. Only month and day are kept, as "MM/dd".
        /// </summary>
        internal string StartTimeFormat(string stdt)
        {
            string format = "MM/dd";
            string startTimeFormat;
            // A null, too short, non-numeric or out-of-range input falls through to the catch and
            // returns null rather than throwing.
            try
            {
                DateTime dt = new DateTime(int.Parse(stdt.Substring(0, 4)), int.Parse(stdt.Substring(4, 2)), int.Parse(stdt.Substring(6, 2)), int.Parse(stdt.Substring(8, 2)), int.Parse(stdt.Substring(10, 2)), int.Parse("00"));
                startTimeFormat = dt.ToString(format);
            }
            catch (Exception)
            {
                startTimeFormat = null;
            }
            return startTimeFormat;
        }

        /// <summary>
        /// Matches by _id and keeps the last match, so a duplicate id resolves to its later
        /// position; an empty list or no match gives -1.
        /// </summary>
        internal int GetCurrentIndex()
        {
            int curidx = -1;
            checked
            {
                int num = 0;
                int num2 = this.informationList.Count - 1;
                if (num2 >= num)
                {
                    do
                    {
                        if (string.Equals(this.informationList[num]._id, this._current._id))
                        {
                            curidx = num;
                        }
                        num++;
                    }
                    while (num != num2 + 1);
                }
                return curidx;
            }
        }

        /// <summary>
        /// An index outside the list is ignored, and any exception thrown while updating is
        /// swallowed, so a failed update can leave the screen partly refreshed.
        /// </summary>
        internal void setCurrentData(int _curidx)
        {
            try
            {
                if (_curidx >= 0 && _curidx <= this.informationList.Count - 1)
                {
                    this._current = this.informationList[_curidx];
                    this._setSta.Invoke(this._current._startDateTime);
                    FSharpFunc<bool, Unit> setImp = this._setImp;
                    InformationItem _current = this._current;
                    // Hidden is the inverse of the important flag, so the importance marker shows
                    // only for important items.
                    setImp.Invoke(!_current._importantFlg);
                    this._setTit.Invoke(this._current._title);
                    this._setSbTit.Invoke(this._current._subTitle);
                    FSharpFunc<bool, Unit> setSbTitHdn = this._setSbTitHdn;
                    _current = this._current;
                    // Only an exact empty string hides the subtitle; a null subtitle leaves it
                    // visible.
                    setSbTitHdn.Invoke(string.Equals(_current._subTitle, string.Empty));
                    this._setCon.Invoke(this._current._content);
                    // Fires on every display, so going back to an item reports it as read again.
                    this.updateReadStatus(this._current._id);
                    // At the last index there is nothing further for Previous to reach, so it is
                    // hidden.
                    this._setPrevBtnVisible.Invoke(!(this.informationList.Count - 1 == _curidx));
                    // At index 0 there is nothing further for Next to reach, so it is hidden.
                    this._setNextBtnVisible.Invoke(!(0 == _curidx));
                }
            }
            catch (Exception)
            {
            }
        }

        internal void _request()
        {
            this.setCurrentData(this.GetCurrentIndex());
        }

        internal void moveSeek(int move)
        {
            int curidx = this.GetCurrentIndex();
            // A move past either end does nothing, so repeated taps at a boundary are harmless.
            if (checked(curidx + move) >= 0 && checked(curidx + move) <= this.informationList.Count - 1)
            {
                this._current = this.informationList[checked(curidx + move)];
                this.setCurrentData(checked(curidx + move));
            }
        }

    }
    #endregion

    #region InformationDetailIndividualVM

    /// <summary>
    /// Shows one personal message at a time, keyed by _currentNo; a message's full body is fetched
    /// from the server the first time it is opened and then cached in the list.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class InformationDetailIndividualViewModel : KVVM
    {
        internal FSharpRef<InformationDetailIndividualViewModel> @this;

        internal FSharpEvent<string> _onReadEvt;

        internal FSharpEvent<VisibleMessage> evtDateTimeLine;

        internal string _currentNo;

        internal List<PinpointNewsDetailItem> _pinpointNewsDetailList;

        internal JsonParseUtil.JsonParser<PinpointNewsDetailItem> idParser;

        internal FSharpRef<string> _startDateTime;

        internal FSharpFunc<string, Unit> _setSta;

        internal FSharpFunc<bool, Unit> _setImp;

        internal FSharpRef<bool> _hidden;

        internal FSharpRef<string> _title;

        internal FSharpFunc<string, Unit> _setTit;

        internal FSharpFunc<string, Unit> _setCon;

        internal FSharpRef<string> _content;

        internal FSharpFunc<string, Unit> _setDdt;

        internal FSharpRef<string> _deadlineDateTime;

        internal FSharpFunc<string, Unit> _setCdt;

        internal FSharpRef<string> _confirmDateTime;

        internal FSharpFunc<bool, Unit> _setPrevBtnVisible;

        internal FSharpRef<bool> _prevBtnVisible;

        internal FSharpFunc<bool, Unit> _setNextBtnVisible;

        internal FSharpRef<bool> _nextBtnVisible;

        public string StartDateTime
        {
            get
            {
                return _startDateTime.contents;
            }
        }

        public bool Hidden
        {
            get
            {
                return _hidden.contents;
            }
        }

        public string Title
        {
            get
            {
                return _title.contents;
            }
        }

        public string Content
        {
            get
            {
                return _content.contents;
            }
        }

        public string DeadlineDateTime
        {
            get
            {
                return _deadlineDateTime.contents;
            }
        }

        public string ConfirmDateTime
        {
            get
            {
                return _confirmDateTime.contents;
            }
        }

        public ICommand PrevInfoCmd
        {
            get
            {
                return VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ => { this.moveSeek(1); return null; }));
            }
        }

        public ICommand NextInfoCmd
        {
            get
            {
                return VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ => { this.moveSeek(-1); return null; }));
            }
        }

        public bool PrevBtnVisible
        {
            get
            {
                return _prevBtnVisible.contents;
            }
        }

        public bool NextBtnVisible
        {
            get
            {
                return _nextBtnVisible.contents;
            }
        }

        public IEvent<FSharpHandler<string>, string> OnReadEvent
        {
            get
            {
                return _onReadEvt.Publish;
            }
        }

        public override bool HaveToLogin()
        {
            return true;
        }

        /// <summary>
        /// Always sends a request for _currentNo, even when that entry was already fetched.
        /// </summary>
        public override void OnActivate()
        {
            _request();
        }

        public event FSharpHandler<VisibleMessage> DateTimeLineViewSwitchEvt
        {
            add
            {
                evtDateTimeLine.Publish.AddHandler(value);
            }
            remove
            {
                evtDateTimeLine.Publish.RemoveHandler(value);
            }
        }


        internal void updateReadStatus(string id)
        {
            this._onReadEvt.Trigger(id);
        }

        /// <summary>
        /// Same yyyyMMddHHmm input layout as the general view, shown as "MM/dd HH:mm". A null or
        /// malformed value gives "-", so the screen never shows an empty deadline or confirmation
        /// time.
        /// </summary>
        internal string DateTimeFormat(string dt)
        {
            string format = "MM/dd HH:mm";
            string dateTimeFormat;
            try
            {
                DateTime dt2 = new DateTime(int.Parse(dt.Substring(0, 4)), int.Parse(dt.Substring(4, 2)), int.Parse(dt.Substring(6, 2)), int.Parse(dt.Substring(8, 2)), int.Parse(dt.Substring(10, 2)), int.Parse("00"));
                dateTimeFormat = dt2.ToString(format);
            }
            catch (Exception)
            {
                dateTimeFormat = "-";
            }
            return dateTimeFormat;
        }

        internal int GetCurrentIndex()
        {
            int curidx = -1;
            checked
            {
                int num = 0;
                int num2 = this._pinpointNewsDetailList.Count - 1;
                if (num2 >= num)
                {
                    do
                    {
                        if (string.Equals(this._pinpointNewsDetailList[num].__ppNewsNo, this._currentNo))
                        {
                            curidx = num;
                        }
                        num++;
                    }
                    while (num != num2 + 1);
                }
                return curidx;
            }
        }

        internal void setCurrentData(int _curidx)
        {
            InformationDetailIndividualViewModel _this = this;
            try
            {
                if (_curidx >= 0 && _curidx <= this._pinpointNewsDetailList.Count - 1)
                {
                    PinpointNewsDetailItem item = this._pinpointNewsDetailList[_curidx];
                    string sdt = item._startDateTime;
                    this._setSta.Invoke(sdt);
                    this._setImp.Invoke(!item._importantFlg);
                    this._setTit.Invoke(item._title);
                    this._setCon.Invoke(item._content);
                    this._setDdt.Invoke(_this.DateTimeFormat(item._deadlineDateTime));
                    this._setCdt.Invoke(_this.DateTimeFormat(item._confirmDateTime));
                    _this.updateReadStatus(item.__ppNewsNo);
                    // The date line is shown when the message is important or has a start date; it
                    // is hidden only for a non-important message whose start date is null.
                    this.evtDateTimeLine.Trigger(new VisibleMessage(!(!item._importantFlg && string.Equals(sdt, null))));
                    this._setPrevBtnVisible.Invoke(!(this._pinpointNewsDetailList.Count - 1 == _curidx));
                    this._setNextBtnVisible.Invoke(!(0 == _curidx));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the server reply for _currentNo. The cast requires the reply to be a JSON
        /// object, and the key-value store is filled before the item is parsed.
        /// </summary>
        internal void convF(Newtonsoft.Json.Linq.JToken jt)
        {
            InformationDetailIndividualViewModel _this = this;
            _this.@this.contents.SetKV(((Newtonsoft.Json.Linq.JObject)jt), Enumerable.Empty<Tuple<string, string>>());
            JsonParseUtil.JsonParser<PinpointNewsDetailItem> idParser = _this.idParser;
            PinpointNewsDetailItem ppid = JsonParseUtil.parse<PinpointNewsDetailItem>(idParser, jt);
            // The parsed body does not carry the number it was requested for, so it is stamped
            // with _currentNo. __isRequest marks the entry as fetched, so moveSeek shows it
            // without a second request.
            ppid.__ppNewsNo = _this._currentNo;
            ppid.__isRequest = true;
            // The entry is located again by _currentNo when the reply arrives; if the number is no
            // longer in the list, the reply is dropped without updating the display.
            int curidx = _this.GetCurrentIndex();
            if (curidx >= 0 && curidx <= _this._pinpointNewsDetailList.Count - 1)
            {
                _this._pinpointNewsDetailList[curidx] = ppid;
                _this.setCurrentData(curidx);
            }
        }

        internal void _request()
        {
            string no = this._currentNo;
            this.@this.contents.Request(RestUtil.QueryParam.NewQ(string.Format("PpNewsNo={0}", no)), FSharpFunc<Newtonsoft.Json.Linq.JToken, Unit>.FromConverter(jt => { if (string.Equals(no, this._currentNo)) { this.convF(jt); } return null; }), PollingMode.NoPolling, null);
        }

        /// <summary>
        /// _currentNo is set before the cache check, because _request and convF both locate the
        /// target entry through it.
        /// </summary>
        internal void moveSeek(int move)
        {
            InformationDetailIndividualViewModel _this = this;
            int curidx = _this.GetCurrentIndex();
            // checked makes an overflowing curidx + move throw instead of wrapping around to a
            // valid-looking index.
            if (checked(curidx + move) >= 0 && checked(curidx + move) <= _this._pinpointNewsDetailList.Count - 1)
            {
                _this._currentNo = _this._pinpointNewsDetailList[checked(curidx + move)].__ppNewsNo;
                if (_this._pinpointNewsDetailList[checked(curidx + move)].__isRequest)
                {
                    _this.setCurrentData(checked(curidx + move));
                    return;
                }
                _this._request();
            }
        }

    }
    #endregion

    #region InformationDetailVM

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class InformationDetailVM : MELSALIN.Model.Core.ViewModelBase
    {
        internal FSharpFunc<Tuple<string, Unit>, Unit> onReadF;

        internal KVOwner kv;

        internal bool isIndividual;

        /// <summary>One notice kv; onReadF gets its "ID" each time the page is shown.</summary>
        public InformationDetailVM(KVOwner kv, bool isIndividual, FSharpFunc<Tuple<string, Unit>, Unit> onReadF)
        {
            this.kv = kv;
            this.isIndividual = isIndividual;
            this.onReadF = onReadF;
        }

        public KVOwner KVOwner
        {
            get
            {
                return kv;
            }
        }

        public string Title
        {
            get
            {
                return kv.KeyValues["Title"];
            }
        }

        public string ShowDateFrom
        {
            get
            {
                return kv.KeyValues["ShowDateFrom"];
            }
        }

        public string Contents
        {
            get
            {
                return kv.KeyValues["Contents"];
            }
        }

        public string ApplyDateTo
        {
            get
            {
                return kv.KeyValues["ApplyDateTo"];
            }
        }

        public string ReadTime
        {
            get
            {
                return kv.KeyValues["ReadTime"];
            }
        }

        public bool IsIndividual
        {
            get
            {
                return isIndividual;
            }
        }

        /// <summary>
        /// Reports the item's "ID" as read each time this view is activated; a missing "ID" key
        /// makes the lookup fail before anything is reported.
        /// </summary>
        public override void OnActivate()
        {
            InformationDetailVM _this = this;
            string id = kv.KeyValues["ID"];
            _this.NotifyRead();
            onReadF.Invoke(new Tuple<string, Unit>(id, null));
        }

        internal void NotifyRead()
        {
        }
    }
    #endregion

    #region InformationDetailContainerVM

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public partial class InformationDetailContainerVM : MELSALIN.Model.Core.ViewModelBase
    {
        internal FSharpFunc<Tuple<string, Unit>, Unit> onReadF;

        internal bool isIndividual;

        internal MELSALIN.Common.CommonUtil.Subject<ViewContainerVM> _contVMSub;

        /// <summary>
        /// Pages through the notices of list, starting at the one whose "ID" is id; each page is an
        /// InformationDetailVM that hands its id to onReadF when shown.
        /// </summary>
        public InformationDetailContainerVM(string id, IEnumerable<KVOwner> list, bool isIndividual, FSharpFunc<Tuple<string, Unit>, Unit> onReadF)
        {
            this.onReadF = onReadF;
            this.isIndividual = isIndividual;
            Microsoft.FSharp.Collections.FSharpList<VMInfo> vmInfos = Microsoft.FSharp.Collections.SeqModule.ToList<VMInfo>(Microsoft.FSharp.Collections.SeqModule.Map<KVOwner, VMInfo>(new Trading.Orders.InformationCallbacks.DetailInfoFactory { @this = this }, list));
            _contVMSub = new MELSALIN.Common.CommonUtil.Subject<ViewContainerVM>(new ViewContainerVM("", vmInfos, id, true, Microsoft.FSharp.Collections.FSharpList<Tuple<string, Newtonsoft.Json.Linq.JToken>>.Empty, null, null));
        }

        /// <summary>
        /// Exits the contained view only when one is present; with no container, deactivation does
        /// nothing.
        /// </summary>
        public override void OnDeactivate()
        {
            this.ifContVMNotNull(new Trading.Orders.InformationCallbacks.DeactivateViewAction());
        }

        public MELSALIN.Common.CommonUtil.Subject<ViewContainerVM> ContainerVMSub
        {
            get
            {
                return _contVMSub;
            }
        }

        internal VMInfo makeInfoDetailVM(KVOwner kv)
        {
            return new VMInfo(kv.KeyValues["ID"], "お知らせ", this.onMakeInfoDetailVMF<InformationDetailVM>(kv));
        }

        /// <summary>
        /// Disposes the current container only when it is non-null; the cast requires
        /// ViewContainerVM to implement IDisposable.
        /// </summary>
        /// <summary>The page factory of notice kv: an InformationDetailVM made when the page is first shown.</summary>
        internal FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, ViewModelBase> onMakeInfoDetailVMF<TVM>(KVOwner kv)
        {
            return new Trading.Orders.InformationCallbacks.CreateDetailViewModelFunc { @this = this, kv = kv };
        }

        internal void diposeContVMIfNeedBe()
        {
            if (object.ReferenceEquals(this._contVMSub.Value, null) != true)
            {
                ((IDisposable)this._contVMSub.Value).Dispose();
            }
		}

        internal void ifContVMNotNull(FSharpFunc<ViewContainerVM, Unit> f)
        {
            if (object.ReferenceEquals(this._contVMSub.Value, null) != true)
            {
                f.Invoke(this._contVMSub.Value);
            }
        }
    }
    #endregion
}
