/*
 * Loads an account's asset summary through a REST request and spreads the response over five
 * observable item sections that views bind to, plus a date text and a shortage flag. The
 * constructor builds the empty sections and subscribes to the login manager's current-user stream.
 * Each user change is passed through a main-thread invoke handler to a handler built around this
 * instance. OnActivate sends the request, and its converter handler calls convF. convF loads the
 * response into the base key-value list and copies each section into its ObservableItems. clear
 * resets the same state, and avoidOptimizeF disposes the user subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using System.Collections.ObjectModel;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Common.CommonUtil;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using MELSALIN.Model.Core;
using static MELSALIN.Model.CommonServices;
using Trading.Orders;

namespace MELSALIN.Model
{
  [Serializable]
  public class AccountAssetSummaryVM : ListKVVM
  {
    /// <summary>
    /// Self reference that every method uses to reach the base list state. It is assigned first in
    /// the constructor, before any handler is created over this instance.
    /// </summary>
    internal FSharpRef<AccountAssetSummaryVM> @this;
    internal FSharpFunc<ViewMessage, Unit> postVMsg;
    /// <summary>
    /// The five sections. convF fills each one from the key of the same name in the base
    /// constructor's map, and clear empties each one.
    /// </summary>
    internal Items.ObservableItems<KVOwner> _assetItems;
    internal Items.ObservableItems<KVOwner> _rtTradableItems;
    internal Items.ObservableItems<KVOwner> _rtMarginItems;
    internal Items.ObservableItems<KVOwner> _shortageItems;
    internal Items.ObservableItems<KVOwner> _fxSubInfoItems;
    /// <summary>
    /// Seeded with false and an empty string in the constructor; clear restores exactly these
    /// values.
    /// </summary>
    internal Subject<bool> _isShortageSub;
    internal Subject<string> _receiveDateSub;
    /// <summary>
    /// Subscription to loginMgr.CurrentUserOb; only avoidOptimizeF disposes it.
    /// </summary>
    internal IDisposable _subscription;
    internal AppsFlyerVM _AppsFlyerVM;
    /// <summary>
    /// Set once in the constructor, from whether the user logged in at that moment is a
    /// User.AccUser.
    /// </summary>
    internal FSharpRef<bool> _canUse;

    /// <summary>
    /// The account's asset summary (AccountAssetSummary): its sections listed by position; a
    /// user who is not an account user clears it. Usable when opened by an account user.
    /// </summary>
    public AccountAssetSummaryVM()
      : base("AccountAssetSummary", MapModule.OfSeq(new[] { "Asset.ReceivedAsset", "Asset.RealTimeTradableWallet", "Asset.RealTimeMarginRate", "Asset.SubstituteInfo", "Shortage" }
          .Select(k => new Tuple<string, IEnumerable<string>>(k, SeqModule.Empty<string>()))))
    {
      this.@this = new FSharpRef<AccountAssetSummaryVM>(this);
      this.postVMsg = new AccountSummaryHandlers.PostViewMessageHandler(this);
      this._assetItems = new Items.ObservableItems<KVOwner>();
      this._rtTradableItems = new Items.ObservableItems<KVOwner>();
      this._rtMarginItems = new Items.ObservableItems<KVOwner>();
      this._shortageItems = new Items.ObservableItems<KVOwner>();
      this._fxSubInfoItems = new Items.ObservableItems<KVOwner>();
      this._isShortageSub = new Subject<bool>(false);
      this._receiveDateSub = new Subject<string>("");
      // The resolved login manager supplies both the user stream subscribed below and the current
      // user read for _canUse.
      ILoginMgr loginMgr = MELSALIN.Services.resolve<ILoginMgr>();
      FSharpFunc<User, Unit> onUser = new AccountSummaryHandlers.ClearUnlessAccountHandler { @this = this };
      FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new AccountSummaryHandlers.InvokeOnMainThreadHandler();
      // Each emitted user is wrapped as a deferred Unit-to-Unit action and handed to onMain, so
      // onUser receives that user only when onMain runs the action.
      this._subscription = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction<Unit>(_ => onUser.Invoke(u)))), loginMgr.CurrentUserOb);
      this._AppsFlyerVM = new AppsFlyerVM();
      this._canUse = new FSharpRef<bool>(loginMgr.CurrentUser is User.AccUser);
    }

    public override void OnActivate()
    {
      // Every activation sends a fresh request, so reopening the view reloads the sections rather
      // than reusing the earlier response.
      this.RequestAssets();
    }

    public Subject<bool> IsShortageSub
    {
      get
      {
        return this._isShortageSub;
      }
    }

    public Subject<string> ReceiveDateSub
    {
      get
      {
        return this._receiveDateSub;
      }
    }

    public Items.ObservableItems<KVOwner> AssetItems
    {
      get
      {
        return this._assetItems;
      }
    }

    public Items.ObservableItems<KVOwner> RtTradableItems
    {
      get
      {
        return this._rtTradableItems;
      }
    }

    public Items.ObservableItems<KVOwner> RtMarginItems
    {
      get
      {
        return this._rtMarginItems;
      }
    }

    public Items.ObservableItems<KVOwner> FxSubInfoItems
    {
      get
      {
        return this._fxSubInfoItems;
      }
    }

    public Items.ObservableItems<KVOwner> ShortageItems
    {
      get
      {
        return this._shortageItems;
      }
    }

    public ICommand NyukinCmd
    {
      get
      {
        // A new command and handler are created on every read of this property, and the same holds
        // for SyukkinCmd.
        return VmUtil.toEverCmd(new AccountSummaryHandlers.ShowNyukinWebViewHandler(this));
      }
    }

    public ICommand SyukkinCmd
    {
      get
      {
        return VmUtil.toEverCmd(new AccountSummaryHandlers.ShowSyukkinWebViewHandler(this));
      }
    }

    public AppsFlyerVM AppsFlyerVM
    {
      get
      {
        return this._AppsFlyerVM;
      }
    }

    public bool CanUse
    {
      get
      {
        // Reads the ref's current contents, so the result reflects whatever value is held when the
        // property is read.
        return this._canUse.contents;
      }
    }

    /// <summary>
    /// Reads a flag stored as text in the base result object's key-values. For example, "true" and
    /// " False " also parse, because Boolean.Parse ignores case and surrounding white space.
    /// </summary>
    internal bool getBoolItem(string key)
    {
      // A missing key counts as false. A present value that is not "True" or "False" makes
      // Boolean.Parse throw.
      if (this.@this.contents.ResultObj.KeyValues.map.ContainsKey(key))
        return Boolean.Parse(this.@this.contents.ResultObj.KeyValues[key]);
      return false;
    }

    /// <summary>
    /// Writes the internal array directly and then raises the section's change event, so bound
    /// views re-read the whole section at once.
    /// </summary>
    internal void toKVItems(Items.ObservableItems<KVOwner> items, ObservableCollection<KVOwner> lst)
    {
      // The items are copied into a new array before the change event fires, so listeners never
      // see the array half-replaced.
      KVOwner[] kvOwnerArray = SeqModule.ToArray<KVOwner>((IEnumerable<KVOwner>) lst);
      items._items = kvOwnerArray;
      FSharpEvent<Unit> itemsChgdEvt = items._itemsChgdEvt;
      // A null reference is how the F# unit value is passed at runtime; the event carries no data.
      Unit unit = (Unit) null;
      itemsChgdEvt.Trigger(unit);
    }

    internal void convF(JToken jt)
    {
      AccountAssetSummaryVM accountAssetSummaryVm = this;
      // The full response must be loaded into the list before any of the section lookups below
      // read from it.
      this.@this.contents.SetKVList(jt, (IEnumerable<Tuple<string, string>>) SeqModule.Empty<Tuple<string, string>>(), (FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>) null, MapModule.Empty<string, ICommand>(), true);
      // The sections are copied in a fixed order, and each key must match one given to the base
      // constructor. A key that is missing from the response yields whatever GetResultListByKey
      // returns for it.
      Items.ObservableItems<KVOwner> assetItems = this._assetItems;
      ObservableCollection<KVOwner> resultListByKey = this.@this.contents.GetResultListByKey("Asset.ReceivedAsset");
      accountAssetSummaryVm.toKVItems(assetItems, resultListByKey);
      Items.ObservableItems<KVOwner> rtTradableItems = this._rtTradableItems;
      ObservableCollection<KVOwner> observableCollection1 = this.@this.contents.GetResultListByKey("Asset.RealTimeTradableWallet");
      accountAssetSummaryVm.toKVItems(rtTradableItems, observableCollection1);
      Items.ObservableItems<KVOwner> rtMarginItems = this._rtMarginItems;
      ObservableCollection<KVOwner> observableCollection2 = this.@this.contents.GetResultListByKey("Asset.RealTimeMarginRate");
      accountAssetSummaryVm.toKVItems(rtMarginItems, observableCollection2);
      Items.ObservableItems<KVOwner> fxSubInfoItems = this._fxSubInfoItems;
      ObservableCollection<KVOwner> observableCollection3 = this.@this.contents.GetResultListByKey("Asset.SubstituteInfo");
      accountAssetSummaryVm.toKVItems(fxSubInfoItems, observableCollection3);
      Items.ObservableItems<KVOwner> shortageItems = this._shortageItems;
      ObservableCollection<KVOwner> observableCollection4 = this.@this.contents.GetResultListByKey("Shortage");
      accountAssetSummaryVm.toKVItems(shortageItems, observableCollection4);
      // The first received-asset row must exist and must carry a "Value" key; an empty asset
      // section makes this line throw.
      string s = this._assetItems._items[0].KeyValues["Value"];
      // The text reads as the value followed by a note that unsettled amounts are included.
      this._receiveDateSub.Value = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%s未受渡分含む")).Invoke(s);
      // The shortage flag comes from the base result object loaded by SetKVList, not from any of
      // the five sections.
      this._isShortageSub.Value = accountAssetSummaryVm.getBoolItem("Asset_ShortageFlg");
    }

    /// <summary>
    /// Sends a single request with PollingMode.NoPolling. JTokenConvertHandler is built over this
    /// instance and receives the response token.
    /// </summary>
    internal void RequestAssets()
    {
      // An empty query to the view model's own endpoint.
      this.@this.contents.Request(RestUtil.QueryParam.NewQ(""), new AccountSummaryHandlers.JTokenConvertHandler(this), PollingMode.NoPolling, (FSharpOption<bool>) null);
    }

    /// <summary>
    /// Each section is reset to an empty array and its change event is raised, so any bound view
    /// also clears. The date text and the shortage flag are reset as well.
    /// </summary>
    internal void clear()
    {
      ((Collection<KVOwner>) this.@this.contents.ResultList).Clear();
      // The base ResultList is emptied first, and then each section is reset. Each block assigns a
      // new zero-length array rather than clearing the old one, so a reader still holding the
      // previous array keeps its contents.
      Items.ObservableItems<KVOwner> assetItems = this._assetItems;
      KVOwner[] kvOwnerArray1 = new KVOwner[0];
      assetItems._items = kvOwnerArray1;
      FSharpEvent<Unit> itemsChgdEvt1 = assetItems._itemsChgdEvt;
      Unit unit = (Unit) null;
      itemsChgdEvt1.Trigger(unit);
      Items.ObservableItems<KVOwner> rtTradableItems = this._rtTradableItems;
      KVOwner[] kvOwnerArray2 = new KVOwner[0];
      rtTradableItems._items = kvOwnerArray2;
      FSharpEvent<Unit> itemsChgdEvt2 = rtTradableItems._itemsChgdEvt;
      Unit unit1 = (Unit) null;
      itemsChgdEvt2.Trigger(unit1);
      Items.ObservableItems<KVOwner> rtMarginItems = this._rtMarginItems;
      KVOwner[] kvOwnerArray3 = new KVOwner[0];
      rtMarginItems._items = kvOwnerArray3;
      FSharpEvent<Unit> itemsChgdEvt3 = rtMarginItems._itemsChgdEvt;
      Unit unit2 = (Unit) null;
      itemsChgdEvt3.Trigger(unit2);
      Items.ObservableItems<KVOwner> fxSubInfoItems = this._fxSubInfoItems;
      KVOwner[] kvOwnerArray4 = new KVOwner[0];
      fxSubInfoItems._items = kvOwnerArray4;
      FSharpEvent<Unit> itemsChgdEvt4 = fxSubInfoItems._itemsChgdEvt;
      Unit unit3 = (Unit) null;
      itemsChgdEvt4.Trigger(unit3);
      Items.ObservableItems<KVOwner> shortageItems = this._shortageItems;
      KVOwner[] kvOwnerArray5 = new KVOwner[0];
      shortageItems._items = kvOwnerArray5;
      FSharpEvent<Unit> itemsChgdEvt5 = shortageItems._itemsChgdEvt;
      Unit unit4 = (Unit) null;
      itemsChgdEvt5.Trigger(unit4);
      // These reset values are the same ones the constructor seeds, so a cleared view looks like a
      // freshly built one.
      this._receiveDateSub.Value = "";
      this._isShortageSub.Value = false;
    }

    internal void avoidOptimizeF()
    {
      // Once this runs, changes to the current user no longer reach onUser, so clear is no longer
      // triggered by them.
      this._subscription.Dispose();
    }
  }
}
