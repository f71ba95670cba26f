/*
 * Holds the bindable state of one symbol panel. Every shown value and every visibility flag is a
 * Subject that starts blank, and callers push symbol info, supplementary info, live prices and
 * OHLC snapshots through the Upd methods, which format them into those subjects. setVis derives
 * visibility from the layout tag together with the compliance and ex-dividend flags that updSInfo
 * and updSInfoSA store first. Every update ends by raising the relayout event. Exchange choice
 * lives in two subjects: _exPickSub feeds the picker, and _exSub is what ExChanged reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;

using MELSALIN.Model.CommonType;
using Trading.Orders;
using M = MELSALIN.Model.ModelCommonUtil;
using AttrList = Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, int, int>>;

namespace MELSALIN.Model {
  /// <summary>
  /// View-model state for the symbol panel. Its flags and subjects are mutated in place by the
  /// update methods, so later calls see the state that earlier calls left behind.
  /// </summary>
  [Serializable()]
  public class SymbolInfoVM : ViewModelBase {
    /// <summary>
    /// When true, the name line carries only the display name and no code span.
    /// </summary>
    internal bool omitCode;
    internal FSharpEvent<Unit> _relayoutEvt = new FSharpEvent<Unit>();
    internal FSharpEvent<Unit> _complTapEvt = new FSharpEvent<Unit>();
    /// <summary>
    /// A null value is the F# None, so SInfoOpt reports None until the first updSInfo.
    /// </summary>
    internal FSharpOption<SymbolInfo> _sInfoOpt = null;
    /// <summary>
    /// Stays None until the first updOHLCPrice. updPrice never changes it.
    /// </summary>
    internal FSharpOption<SymbolInfoPriceOHLC> _lastOHLCPOpt = null;
    internal Subject<bool> _nameCodeVisSub;
    internal Subject<bool> _exVisSub;
    internal Subject<bool> _complVisSub;
    internal Subject<bool> _pricesVisSub;
    internal Subject<bool> _diffTimeVisSub;
    internal Subject<bool> _ohlcVisSub;
    internal Subject<bool> _bidAskVisSub;
    internal Subject<bool> _exdvVisSub;
    //--------
    internal Subject<SymbolInfoLayout> _layoutSub;
    internal Subject<SecT> _secTSub;
    internal Subject<string> _nameSub, _secTSSub, _exNameSub;
    internal Subject<M.AttrStr> _nameCodeSub;
    internal Subject<string> _symbolCodeSub;
    //--------
    internal bool _compl;
    /// <summary>
    /// Besides formatting the current price, its _decScale is the scale that setOtherP uses for
    /// every OHLC, bid/ask, volume and SP string.
    /// </summary>
    internal PriceS _priceS = new PriceS();
    internal DiffS _diffS = new DiffS();
    internal Subject<string> _timeSSub, _openPSub, _highPSub, _lowPSub, _closingPSub, _bidPSub, _askPSub, _bidVSub, _askVSub, _spSub;
    internal Subject<bool> _shortSellingFlagSub;
    internal Subject<int> _tempPostSub;
    internal Subject<string> _exdvSub, _loansMSub;
    /// <summary>
    /// Stored by updSInfoSA and read only in setVis, where it gates the ex-dividend visibility.
    /// </summary>
    internal bool _exdv;
    internal Subject<bool> _mrgnTT11VisSub, _mrgnTT12VisSub;
    //--------
    internal Subject<bool> _isKaigaiKabuSecTSub;
    internal Subject<bool> _isOneExSub;
    /// <summary>
    /// Candidate exchanges as (name, code) pairs. Their order defines the indexes returned by
    /// initExInd and the order of entries offered by the picker.
    /// </summary>
    internal FSharpList<Tuple<string, ExchangeCode>> _exList;
    /// <summary>
    /// _exSub is the exchange announced through ExChanged. _exPickSub is the one the picker shows
    /// and preselects.
    /// </summary>
    internal Subject<Tuple<string, ExchangeCode>> _exSub, _exPickSub;
    internal M.OPTBtnVM _exPickBtn;
    internal System.Windows.Input.ICommand _complCmd = null;

    /// <summary>
    /// A blank symbol panel in layout; omitCode leaves the code out of the name line. Visibility
    /// follows the layout until symbol info arrives; tapping the compliance mark raises ComplTapEvt.
    /// </summary>
    public SymbolInfoVM(bool omitCode, SymbolInfoLayout layout) {
      this.omitCode = omitCode;
      _nameCodeVisSub = new Subject<bool>(false);
      _exVisSub = new Subject<bool>(false);
      _complVisSub = new Subject<bool>(false);
      _pricesVisSub = new Subject<bool>(false);
      _diffTimeVisSub = new Subject<bool>(false);
      _ohlcVisSub = new Subject<bool>(false);
      _bidAskVisSub = new Subject<bool>(false);
      _exdvVisSub = new Subject<bool>(false);
      _layoutSub = new Subject<SymbolInfoLayout>(layout);
      _secTSub = new Subject<SecT>(SecT.None);
      _nameSub = new Subject<string>("");
      _secTSSub = new Subject<string>("");
      _exNameSub = new Subject<string>("");
      _nameCodeSub = new Subject<M.AttrStr>(new M.AttrStr("", AttrList.Empty));
      _symbolCodeSub = new Subject<string>("");
      _timeSSub = new Subject<string>("");
      _openPSub = new Subject<string>("");
      _highPSub = new Subject<string>("");
      _lowPSub = new Subject<string>("");
      _closingPSub = new Subject<string>("");
      _bidPSub = new Subject<string>("");
      _askPSub = new Subject<string>("");
      _bidVSub = new Subject<string>("");
      _askVSub = new Subject<string>("");
      _spSub = new Subject<string>("");
      _shortSellingFlagSub = new Subject<bool>(false);
      _tempPostSub = new Subject<int>(0);
      _exdvSub = new Subject<string>("");
      _loansMSub = new Subject<string>("");
      _mrgnTT11VisSub = new Subject<bool>(false);
      _mrgnTT12VisSub = new Subject<bool>(false);
      _isKaigaiKabuSecTSub = new Subject<bool>(false);
      _isOneExSub = new Subject<bool>(false);
      _exList = FSharpList<Tuple<string, ExchangeCode>>.Empty;
      _exSub = new Subject<Tuple<string, ExchangeCode>>(Tuple.Create("", ExchangeCode.None));
      _exPickSub = new Subject<Tuple<string, ExchangeCode>>(Tuple.Create("", ExchangeCode.None));
      // The exchange button shows the picked exchange's name and opens a pick over the symbol's
      // exchanges; a pick moves the panel (ExChanged: its ticket) to that exchange.
      var exNameSub = new Subject<string>("");
      // Each change of the pick copies its name into the local subject that the button displays.
      // This subject is separate from _exNameSub.
      _exPickSub.Changed += (sender, v) => exNameSub.Value = v.Item1;
      // The button's action calls pickEx with three functions. The first supplies the current
      // pick's code and the list with each pair flipped to (code, name), so [("A",X),("B",Y)] is
      // offered as [(X,"A"),(Y,"B")]. The second stores the chosen pair in both subjects. The
      // third posts the resulting PickSet as a select message.
      _exPickBtn = new M.OPTBtnVM(exNameSub, FSharpFunc<Unit, Unit>.FromConverter(_ => {
        OrderUtil.pickEx<ExchangeCode>(
          FSharpFunc<Unit, FSharpOption<Tuple<ExchangeCode, Tuple<ExchangeCode, string>[]>>>.FromConverter(__ =>
            FSharpOption<Tuple<ExchangeCode, Tuple<ExchangeCode, string>[]>>.Some(Tuple.Create(_exPickSub.Value.Item2, _exList.Select(e => Tuple.Create(e.Item2, e.Item1)).ToArray()))),
          FSharpFunc<Tuple<string, ExchangeCode>, Unit>.FromConverter(picked => { _exPickSub.Value = picked; _exSub.Value = picked; return null; }),
          FSharpFunc<PickSet, Unit>.FromConverter(ps => { GlobalDef.postVMsg(this, ViewMessage.NewVMSelect(ps)); return null; }));
        // A null return is the F# unit value the converter has to yield.
        return null;
      }));
      // The command ignores its parameter and raises ComplTapEvt with a unit payload.
      _complCmd = VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ => { _complTapEvt.Trigger(null); return null; }));
      // Sets the initial visibility from the layout alone. _compl and _exdv are still false here,
      // so the compliance and ex-dividend parts start hidden.
      setVis();
    }

    //--------
    public event FSharpHandler<Unit> RelayoutEvt { add { _relayoutEvt.Publish.AddHandler(value); } remove { _relayoutEvt.Publish.RemoveHandler(value); } }
    //--------
    public FSharpOption<SymbolInfo> SInfoOpt { get { return _sInfoOpt; } }
    public FSharpOption<SymbolInfoPriceOHLC> LastOHLCPOpt { get { return _lastOHLCPOpt;} }
    public bool OmitCode { get { return omitCode; } }
    public void UpdSInfo(bool asFullSInfo, bool updmrgnTT, SymbolInfo sInfo) { this.updSInfo(asFullSInfo, updmrgnTT, sInfo); }
    public void UpdSInfoSA(bool asFullSInfo, SymbolInfoSA sInfoSA) { this.updSInfoSA(asFullSInfo, sInfoSA); }
    public void UpdPrice(SymbolInfoPrice price) { this.updPrice(price); }
    public void UpdOHLCPrice(SymbolInfoPriceOHLC price) { this.updOHLCPrice(price); }
    public void Clear() { this.clear(); }
    //--------
    public Subject<bool> IsOneExSub { get { return _isOneExSub; } }
    /// <summary>
    /// Replaces the candidate list and selects exPair in both subjects. The button is disabled and
    /// IsOneExSub is set only for exactly one entry, so an empty list leaves the button enabled and
    /// IsOneExSub false.
    /// </summary>
    public void SetEx(Tuple<string, ExchangeCode> exPair, IEnumerable<Tuple<string, ExchangeCode>> exList) {
      _exList = SeqModule.ToList(exList);
      _exPickBtn.Enable = (_exList.Length != 1);
      _isOneExSub.Value = _exList.Length == 1;
      _exSub.Value = exPair;
      _exPickSub.Value = exPair;
    }
    /// <summary>
    /// Updates only _exSub. The picker label and its preselected entry keep the previous pick.
    /// </summary>
    public void SetExDirect(Tuple<string, ExchangeCode> exPair) {
      _exSub.Value = exPair;
    }
    /// <summary>
    /// Each get builds a new event object over _exSub through RuntimeHelpers.CreateEvent, so
    /// subscribers observe changes to that subject.
    /// </summary>
    public IEvent<FSharpHandler<Tuple<string, ExchangeCode>>, Tuple<string, ExchangeCode>> ExChanged {
      get {
        var sub = _exSub;
        return RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, ExchangeCode>>, Tuple<string, ExchangeCode>>(
          new ServiceRegistry.ClosureAdapters.ExSubjectAttach(sub),
          new ServiceRegistry.ClosureAdapters.ExSubjectDetach(sub),
          new ServiceRegistry.ClosureAdapters.ExSubjectHandlerFactory());
      }
    }
    public M.OPTBtnVM ExPickBtn { get { return _exPickBtn; } }
    //--------
    public System.Windows.Input.ICommand ComplCmd { get { return _complCmd; } }
    public IEvent<FSharpHandler<Unit>, Unit> ComplTapEvt { get { return _complTapEvt.Publish; } }
    //--------
    public Subject<SymbolInfoLayout> LayoutSub { get { return _layoutSub; } }
    public Subject<SecT> SecTSub { get { return _secTSub; } }
    public Subject<string> SecTSSub { get { return _secTSSub; } }
    public Subject<string> SymbolCodeSub { get { return _symbolCodeSub; } }
    public Subject<M.AttrStr> NameCodeSub { get { return _nameCodeSub; } }
    public Subject<string> NameSub { get { return _nameSub; } }
    public Subject<string> ExNameSub { get { return _exNameSub; } }
    public Subject<M.AttrStr> PriceSSub { get { return _priceS._priceSSub; } }
    public Subject<M.AttrStr> ArrowSSub { get { return _priceS._arrowSSub; } }
    public Subject<M.AttrStr> StatusSSub { get { return _priceS._statusSSub; } }
    public Subject<M.AttrStr> DiffRatioSSub { get { return _diffS._diffRatioSSub; } }
    public Subject<string> TimeSSub { get { return _timeSSub; } }
    public Subject<string> EXDVSub { get { return _exdvSub; } }
    public Subject<string> LoansMSub { get { return _loansMSub; } }
    public Subject<bool> MrgnTT11VisSub { get { return _mrgnTT11VisSub; } }
    public Subject<bool> MrgnTT12VisSub { get { return _mrgnTT12VisSub; } }
    //--------
    public Subject<bool> NameCodeVisSub { get { return _nameCodeVisSub; } }
    public Subject<bool> ComplVisSub { get { return _complVisSub; } }
    public Subject<bool> PricesVisSub { get { return _pricesVisSub; } }
    public Subject<bool> DiffTimeVisSub { get { return _diffTimeVisSub; } }
    public Subject<bool> ExVisSub { get { return _exVisSub; } }
    public Subject<bool> OHLCVisSub { get { return _ohlcVisSub; } }
    public Subject<bool> BidAskVisSub { get { return _bidAskVisSub; } }
    public Subject<bool> ShortSellingFlagSub { get { return _shortSellingFlagSub; } }
    public Subject<int> TemporaryPostSub { get { return _tempPostSub; } }
    public Subject<bool> EXDVVisSub { get { return _exdvVisSub; } }
    public Subject<string> OpenPriceSub { get { return _openPSub; } }
    public Subject<string> HighPriceSub { get { return _highPSub; } }
    public Subject<string> LowPriceSub { get { return _lowPSub; } }
    public Subject<string> ClosingPriceSub { get { return _closingPSub; } }
    public Subject<string> BidPriceSub { get { return _bidPSub; } }
    public Subject<string> AskPriceSub { get { return _askPSub; } }
    public Subject<string> BidVolumeSub { get { return _bidVSub; } }
    public Subject<string> AskVolumeSub { get { return _askVSub; } }
    public Subject<string> SPSub { get { return _spSub; } }
    public Subject<bool> IsKaigaiKabuSecTSub { get { return _isKaigaiKabuSecTSub; } }

    //=== internal ===//
    internal int initExInd() {
      var ex = _exSub.Value.Item2;
      var ind = ListModule.TryFindIndex(FSharpFunc<Tuple<string, ExchangeCode>, bool>.FromConverter(x => object.Equals(x.Item2, ex)), _exList);
      return ind != null ? ind.Value : 0;
    }
    /// <summary>
    /// Blanks the price-side values and the margin flags and resets _compl. It leaves name, code,
    /// security kind, exchange and layout alone, and it neither calls setVis nor raises relayout,
    /// so the compliance visibility changes only at the next setVis.
    /// </summary>
    internal void clear() {
      _exNameSub.Value = "";
      _compl = false;
      _priceS.clear();
      _diffS.clear();
      _timeSSub.Value = "";
      _openPSub.Value = "";
      _highPSub.Value = "";
      _lowPSub.Value = "";
      _closingPSub.Value = "";
      _bidPSub.Value = "";
      _askPSub.Value = "";
      _bidVSub.Value = "";
      _askVSub.Value = "";
      _spSub.Value = "";
      _exdvSub.Value = "";
      _loansMSub.Value = "";
      _mrgnTT11VisSub.Value = false;
      _mrgnTT12VisSub.Value = false;
    }
    /// <summary>
    /// Compliance shows only for tags 1 and 2 and only while _compl is set. Diff/time shows for
    /// tags 0 and 1, bid/ask only for the SILF tag, and ex-dividend only when the layout allows it
    /// and _exdv is set.
    /// </summary>
    internal void setVis() {
      var layout = _layoutSub.Value;
      var tag = layout.Tag;
      _nameCodeVisSub.Value = SymbolInfoUtil.nameCodeVis(layout);
      _complVisSub.Value = (tag == 1 || tag == 2) && _compl;
      _pricesVisSub.Value = SymbolInfoUtil.pricesVis(layout);
      _diffTimeVisSub.Value = tag == 0 || tag == 1;
      _exVisSub.Value = SymbolInfoUtil.exVis(layout);
      _ohlcVisSub.Value = SymbolInfoUtil.ohlcVis(layout);
      _bidAskVisSub.Value = layout.Tag == SymbolInfoLayout.SILF.Tag;
      _exdvVisSub.Value = SymbolInfoUtil.exdvVis(layout) && _exdv;
    }
    /// <summary>
    /// asFullSInfo gates the decimal scales, the exchange pick and the compliance flag. updmrgnTT
    /// gates the two margin-term flags. All other fields are always overwritten, and the stored
    /// option is replaced on every call.
    /// </summary>
    internal void updSInfo(bool asFullSInfo, bool updmrgnTT, SymbolInfo sInfo) {
      _sInfoOpt = FSharpOption<SymbolInfo>.Some(sInfo);
      if( asFullSInfo ) {
        // The scale has to be set before any price is formatted, because later updPrice and
        // setOtherP calls read it.
        _priceS._decScale = sInfo.decimals;
        _diffS._decScale = sInfo.decimals;
      }
      _symbolCodeSub.Value = sInfo.symbolCodeText;
      // The attribute ranges index into the joined text. With name "ABC" and code "1234" the text
      // is "ABC 1234", the name span is (0,3) and the code span is (3,5), which covers the space
      // and the code.
      _nameCodeSub.Value = omitCode ? new M.AttrStr(sInfo.displayName, AttrList.Cons(Tuple.Create("SIAName", 0, sInfo.displayName.Length), AttrList.Empty)) :
        new M.AttrStr(sInfo.displayName + " " + sInfo.symbolCodeText, AttrList.Cons(Tuple.Create("SIAName", 0, sInfo.displayName.Length), AttrList.Cons(Tuple.Create("SIACode", sInfo.displayName.Length, sInfo.symbolCodeText.Length + 1), AttrList.Empty)));
      _secTSub.Value = sInfo.securityKind;
      _nameSub.Value = sInfo.displayName;
      _tempPostSub.Value = sInfo.temporaryPostValue;
      _loansMSub.Value = sInfo.loansMarker;
      if( updmrgnTT ) {
        var ttL = sInfo.marginTermPair.Item2;
        // Each flag is true when any term in the second element of marginTermPair satisfies its
        // predicate. An empty array gives false.
        _mrgnTT11VisSub.Value = ArrayModule.Exists<MarginTerm>(new ServiceRegistry.ClosureAdapters.IsMrgnIppan11(), ttL);
        _mrgnTT12VisSub.Value = ArrayModule.Exists<MarginTerm>(new ServiceRegistry.ClosureAdapters.IsMrgnIppan12(), ttL);
      }
      if( asFullSInfo ) {
        // Only _exPickSub is set here, so ExChanged listeners on _exSub are not notified by info
        // updates.
        _exPickSub.Value = Tuple.Create(sInfo.exchangeLabel, sInfo.exchangeKind);
        _compl = sInfo.isCompliant;
      }
      // Runs after _compl is stored, so the compliance visibility reflects this update.
      setVis();
      _relayoutEvt.Trigger(null);
    }
    internal void updSInfoSA(bool asFullSInfo, SymbolInfoSA sInfoSA) {
      // The comparison is ordinal and exact. Any other value, including null, clears the flag.
      _shortSellingFlagSub.Value = string.Equals(sInfoSA.shortSellFlag, "0328");
      if( asFullSInfo ) {
        _exdvSub.Value = sInfoSA.exdvText;
        // Any non-empty text enables the ex-dividend part once setVis runs. Null or empty hides
        // it.
        _exdv = !string.IsNullOrEmpty(sInfoSA.exdvText);
      }
      setVis();
      _relayoutEvt.Trigger(null);
    }
    /// <summary>
    /// Hours and minutes are zero-padded, so (9, 5) becomes "09:05". With no time the field shows
    /// "-".
    /// </summary>
    internal void setTimeS(SymbolInfoPrice p) {
      _timeSSub.Value = p.currentPriceTimeOption != null ? string.Format("{0:00}:{1:00}", p.currentPriceTimeOption.Value.Item1, p.currentPriceTimeOption.Value.Item2) : "-";
    }
    /// <summary>
    /// Refreshes the current price, the diff and the time only. The OHLC strings and _lastOHLCPOpt
    /// keep their last values, and visibility is not recomputed.
    /// </summary>
    internal void updPrice(SymbolInfoPrice p) {
      _priceS.update(p.currentPriceOption, p.currentPriceCompareValue, p.currentPriceStatusCode);
      _diffS.update(p);
      setTimeS(p);
      _relayoutEvt.Trigger(null);
    }
    /// <summary>
    /// Formats with the current price scale. A missing value shows as "-".
    /// </summary>
    internal void setOtherP(Subject<string> sub, FSharpOption<decimal> priceOpt) {
      if( priceOpt != null ) {
        var p = priceOpt.Value;
        sub.Value = M.priceStr(_priceS._decScale, p);
      } else {
        sub.Value = "-";
      }
    }
    /// <summary>
    /// The snapshot is stored first, then processed like updPrice, and then each of the nine other
    /// fields is formatted through setOtherP with the current scale.
    /// </summary>
    internal void updOHLCPrice(SymbolInfoPriceOHLC p) {
      _lastOHLCPOpt = FSharpOption<SymbolInfoPriceOHLC>.Some(p);
      _priceS.update(p.PriceSnapshot.currentPriceOption, p.PriceSnapshot.currentPriceCompareValue, p.PriceSnapshot.currentPriceStatusCode);
      _diffS.update(p.PriceSnapshot);
      setTimeS(p.PriceSnapshot);
      setOtherP(_openPSub, p.OpenValue);
      setOtherP(_highPSub, p.HighValue);
      setOtherP(_lowPSub, p.LowValue);
      setOtherP(_closingPSub, p.ClosingValue);
      setOtherP(_bidPSub, p.BidValue);
      setOtherP(_askPSub, p.AskValue);
      setOtherP(_bidVSub, p.BidVolumeValue);
      setOtherP(_askVSub, p.AskVolumeValue);
      setOtherP(_spSub, p.SpValue);
      _relayoutEvt.Trigger(null);
    }
  }
}
