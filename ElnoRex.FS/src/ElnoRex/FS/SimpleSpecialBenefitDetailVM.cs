/*
 * Loads the shareholder benefits of one symbol and exposes them as Items, plus a NothingVisible
 * flag for the empty case. Request sends a benefit request whose response is handed to a
 * JTokenConverter built on this object. convF fills the base class's ResultList from a JSON token,
 * sets NothingVisible, and copies the list into Items.
 */
namespace ElnoRex.FS
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Runtime.CompilerServices;
  using System.Windows.Input;
  using App.OrderFlow;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using Newtonsoft.Json.Linq;
  using MELSALIN.Model;
  using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;
  using static MELSALIN.Common.Log;
  using Exception = System.Exception;

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class SimpleSpecialBenefitDetailVM : ListKVVM
  {
    internal FSharpRef<SimpleSpecialBenefitDetailVM> @this;
    internal FSharpFunc<bool, Unit> setNothingVisible;
    internal FSharpRef<bool> _nothingVisible;
    internal MELSALIN.Model.Items.ObservableItems<KVOwner> _items;
    internal int initLevel;

    /// <summary>The shareholder benefits of one symbol, loaded by Request.</summary>
    public SimpleSpecialBenefitDetailVM()
      : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
    {
      // The self-reference is created empty and filled right away. Later code reaches this object
      // through @this.contents, checked by CheckThis.
      this.@this = new FSharpRef<SimpleSpecialBenefitDetailVM>(null);
      this.@this.contents = this;
      // ToProp yields the backing ref and a setter for the "NothingVisible" property.
      // NothingVisible reads the ref, while convF writes through the setter.
      var nothingVisible = this.ToProp<bool>(false).Invoke("NothingVisible");
      this._nothingVisible = nothingVisible.Item1;
      this.setNothingVisible = nothingVisible.Item2;
      this._items = new MELSALIN.Model.Items.ObservableItems<KVOwner>();
      this.initLevel = 1;
    }

    public void Request(string symbol)
    {
      if (initLevel < 1)
        FailInit();
      this.RequestBenefit(symbol);
    }

    public MELSALIN.Model.Items.ObservableItems<KVOwner> Items
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._items;
      }
    }

    public bool NothingVisible
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._nothingVisible.contents;
      }
    }

    internal void convF(JToken jt)
    {
      try
      {
        // SetKVList fills the "ResultList" declared in the base constructor from the token, using
        // CtmKvExtractor to turn each entry into key-value pairs.
        CheckThis<SimpleSpecialBenefitDetailVM>(this.@this.contents).SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>.Some(new SymbolDetailParsers.CtmKvExtractor()), MapModule.Empty<string, ICommand>(), true);
        JArray jarray = (JArray) jt["ResultList"];
        // NothingVisible becomes true exactly when the parsed list has zero rows. If SetKVList
        // throws, this step and the Items update are skipped, and both keep their previous values.
        setNothingVisible.Invoke(CheckThis<SimpleSpecialBenefitDetailVM>(this.@this.contents).ResultList.Count == 0);
        MELSALIN.Model.Items.ObservableItems<KVOwner> items = this._items;
        ObservableCollection<KVOwner> resultList = CheckThis<SimpleSpecialBenefitDetailVM>(this.@this.contents).ResultList;
        // Items receives an array copy of ResultList. Later changes to ResultList do not reach
        // Items until convF runs again.
        items.Items = ArrayModule.OfSeq<KVOwner>(resultList);
      }
      catch (Exception ex)
      {
        Exception exception = ex is RuntimeWrappedException ? (Exception) ((RuntimeWrappedException) ex).WrappedException : ex;
        string str = exception.ToString();
        logF.Invoke(LogType.LTERR, str);
      }
    }

    internal void RequestBenefit(string symbol)
    {
      var stockHolderReqParam = new MELSALIN.Model.SpecialBenefitUtil.StockHolderReqParam(symbol, "", "", "", "", "", "");
      // Only the symbol is filled in; the other six request fields are empty strings, and the int
      // option is null, that is None.
      MELSALIN.Model.SpecialBenefitUtil.reqStockholderBenefit(stockHolderReqParam, (FSharpOption<int>) null, new SymbolDetailParsers.JTokenConverter(this));
    }
  }
}
