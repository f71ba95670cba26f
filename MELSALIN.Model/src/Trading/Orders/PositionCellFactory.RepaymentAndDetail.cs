/*
 * Builds the row view models for two position lists, a repayment list with amounts and a detail
 * list with order flags, and supplies the F# function objects those view models use as callbacks.
 * AddRepaymentCells and AddDetailCells walk a view model's ResultList and pass each KVOwner to a
 * builder. The builder reads the record's Symbol and ID, looks up the expense items stored under
 * that ID, and appends a PositionDetailListCellVM to detailList. The other classes are closures:
 * JSON parsers that turn "ID" and "Value" fields into an ID-to-expense-items map, filters and
 * selectors over detailList, actions that post popup or navigation messages, and collectors that
 * copy each cell's amount or order flag into a dictionary keyed by ID. The builders read
 * dictionaries of the same shape.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;
using System.Globalization;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.Items;
using static MELSALIN.Model.GlobalDef;

namespace Trading.Orders
{
  internal static class PositionCellFactory
  {
    /// <summary>
    /// Adds a repayment cell for each KVOwner in the view model's ResultList. The dictionary maps a
    /// position ID to an amount, and a cell whose ID has an entry starts with that amount as its
    /// input. Cells are appended to detailList, which is not cleared first, so calling this twice
    /// adds each row twice.
    /// </summary>
    internal static void AddRepaymentCells<TItems>(
      PositionRepaymentSpecifiedViewModel @this,
      Dictionary<string, decimal> d,
      FSharpMap<string, TItems> list)
      where TItems : ObservableItems<ExpenesesItem>
    {
      PositionRepaymentSpecifiedViewModel repaymentSpecifiedViewModel = @this;
      // ResultList is read out of the contents ref cell when this line runs, so the rows are
      // whatever list the view model holds at that moment.
      SeqModule.Iterate<KVOwner>(new RepaymentCellBuilder<TItems>(d, list, repaymentSpecifiedViewModel), repaymentSpecifiedViewModel.@this.contents.ResultList);
    }

    /// <summary>
    /// Adds a detail cell for each KVOwner in ResultList. The dictionary maps a position ID to an
    /// order flag, and a stored false makes that cell start as not orderable.
    /// </summary>
    internal static void AddDetailCells<TItems>(
      PositionDetailListViewModel @this,
      Dictionary<string, bool> d,
      FSharpMap<string, TItems> list)
      where TItems : ObservableItems<ExpenesesItem>
    {
      PositionDetailListViewModel detailListViewModel = @this;
      SeqModule.Iterate<KVOwner>(new DetailCellBuilder<TItems>(d, list, detailListViewModel), detailListViewModel.@this.contents.ResultList);
    }

    [Serializable]
    internal sealed class KeyValueToTupleConverter : FSharpFunc<KeyValuePair<string, string>, Tuple<string, string>>
    {
      [DebuggerNonUserCode]
      internal KeyValueToTupleConverter()
      {
      }

      /// <summary>
      /// Keeps the pair's order in the tuple: Key becomes Item1 and Value becomes Item2.
      /// </summary>
      public override Tuple<string, string> Invoke(KeyValuePair<string, string> x)
      {
        return Tuple.Create<string, string>(x.Key, x.Value);
      }
    }

    [Serializable]
    internal sealed class MarginViewMessageForwarder : FSharpFunc<ViewMessage, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PositionDetailMarginViewModel sender;

      [DebuggerNonUserCode]
      internal MarginViewMessageForwarder(PositionDetailMarginViewModel sender)
      {
          this.sender = sender;
      }

      /// <summary>
      /// Forwards the message to postVMsg, tagged with the captured margin view model as sender. It
      /// returns null because F# unit is null in compiled code.
      /// </summary>
      public override Unit Invoke(ViewMessage vMsg)
      {
        postVMsg(this.sender, vMsg);
        return null;
      }
    }

    /// <summary>
    /// Command handler that opens an order panel as a popup for the margin view model's position.
    /// It has no constructor, so the creator must set all four fields before Invoke runs.
    /// </summary>
    [Serializable]
    internal sealed class MarginOrderPopupAction : FSharpFunc<object, Unit>
    {
      public PositionDetailMarginViewModel @this;
      public Side Side;
      public CashMrgn CashMargin;
      public FSharpOption<Tuple<AccountType, MarginTerm>> hensaiPrm;

      public override Unit Invoke(object parameter)
      {
        // The ticket is rebuilt from the view model's security type, symbol and exchange. The view
        // model's id array is passed as the position ID list, wrapped in Some, so the panel always
        // receives a list of positions.
        return this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(OrderPanelsUtil.toOrderPanelVMWithPosIds(this.@this.cmdy, new Ticket(this.@this.secT, this.@this.symbol, this.@this.exchange), FSharpOption<Side>.Some(this.Side), this.CashMargin, this.hensaiPrm, FSharpOption<Tuple<string, int>[]>.Some(this.@this.id))));
      }
    }

    /// <summary>
    /// Default supplier that yields zero whenever a decimal is requested with no input.
    /// </summary>
    [Serializable]
    internal sealed class ZeroDecimalProvider : FSharpFunc<Unit, decimal>
    {
      [DebuggerNonUserCode]
      internal ZeroDecimalProvider()
      {
      }

      public override decimal Invoke(Unit unit)
      {
        return 0m;
      }
    }

    [Serializable]
    internal sealed class AddToMinimumFunction : FSharpFunc<decimal, decimal>
    {
      public decimal minNum;

      [DebuggerNonUserCode]
      internal AddToMinimumFunction(decimal minNum)
      {
          this.minNum = minNum;
      }

      /// <summary>
      /// Adds the input to the captured minimum. For example, minNum 100 and y 5 give 105.
      /// </summary>
      public override decimal Invoke(decimal y)
      {
        return this.minNum + y;
      }
    }

    [Serializable]
    internal sealed class AddToValueFunction : FSharpFunc<decimal, decimal>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public decimal Value;

      [DebuggerNonUserCode]
      internal AddToValueFunction(decimal value)
      {
          this.Value = value;
      }

      public override decimal Invoke(decimal y)
      {
        return this.Value + y;
      }
    }

    [Serializable]
    internal sealed class DecimalClamper : FSharpFunc<decimal, decimal>
    {
      public decimal maxNum;
      public decimal minNum;

      [DebuggerNonUserCode]
      internal DecimalClamper(decimal maxNum, decimal minNum)
      {
          this.maxNum = maxNum;
          this.minNum = minNum;
      }

      /// <summary>
      /// Checks the maximum first, so a maximum of zero or less wins over the minimum. With max 500
      /// and min 100: 700 gives 500, 50 gives 100, and 300 stays 300. With max 0, every input gives
      /// 0.
      /// </summary>
      public override decimal Invoke(decimal d)
      {
        return d > this.maxNum || this.maxNum <= 0m ? this.maxNum : (d < this.minNum ? this.minNum : d);
      }
    }

    [Serializable]
    internal sealed class HensaiToggleAction : FSharpFunc<object, Unit>
    {
      public PositionDetailListCellVM @this;

      /// <summary>
      /// Toggles the cell's order flag, but only when its KVOwner passes isCanHensai. Otherwise the
      /// click does nothing.
      /// </summary>
      public override Unit Invoke(object parameter)
      {
        if (PositionDetaliUtil.isCanHensai(this.@this._kvOwner.contents))
        {
          // The flag is set before validF runs, so validation sees the new value.
          this.@this.setIsOrder.Invoke(!this.@this._isOrder.contents);
          return this.@this.validF.Invoke(null);
        }
        return null;
      }
    }

    [Serializable]
    internal sealed class DetailListMessageForwarder : FSharpFunc<ViewMessage, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public BasePositionDetailListViewModel sender;

      [DebuggerNonUserCode]
      internal DetailListMessageForwarder(BasePositionDetailListViewModel sender)
      {
          this.sender = sender;
      }

      public override Unit Invoke(ViewMessage vMsg)
      {
        postVMsg(this.sender, vMsg);
        return null;
      }
    }

    [Serializable]
    internal sealed class JTokenValueToString : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenValueToString()
      {
      }

      /// <summary>
      /// JValue implements IFormattable, so a number is written with the invariant culture: 1234.5
      /// stays "1234.5" under any locale. Other tokens fall back to ToString, and null becomes the
      /// empty string.
      /// </summary>
      public override string Invoke(JToken value)
      {
        object obj = value;
        if (obj != null)
        {
          IFormattable formattable = obj as IFormattable;
          if (formattable != null)
            return formattable.ToString(null, CultureInfo.InvariantCulture);
          return obj.ToString();
        }
        return "";
      }
    }

    [Serializable]
    internal sealed class JTokenIdToString : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenIdToString()
      {
      }

      /// <summary>
      /// Same conversion as JTokenValueToString. ExpenseValueParserFactory uses it to read the
      /// "Value" field.
      /// </summary>
      public override string Invoke(JToken value)
      {
        object obj = value;
        if (obj != null)
        {
          IFormattable formattable = obj as IFormattable;
          if (formattable != null)
            return formattable.ToString(null, CultureInfo.InvariantCulture);
          return obj.ToString();
        }
        return "";
      }
    }

    [Serializable]
    internal sealed class ExpenseParserFromValue : FSharpFunc<string, JsonParser<ExpenesesItem>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string name;

      [DebuggerNonUserCode]
      internal ExpenseParserFromValue(string name)
      {
          this.name = name;
      }

      /// <summary>
      /// Second step of the bind in ExpenseValueParserFactory. It pairs the captured name with the
      /// value that was just read and does not consume any more input.
      /// </summary>
      public override JsonParser<ExpenesesItem> Invoke(string value)
      {
        return jparser.Return<ExpenesesItem>(new ExpenesesItem(this.name, value));
      }
    }

    [Serializable]
    internal sealed class ExpenseValueParserFactory : FSharpFunc<string, JsonParser<ExpenesesItem>>
    {
      [DebuggerNonUserCode]
      internal ExpenseValueParserFactory()
      {
      }

      /// <summary>
      /// Given an expense name, returns a parser that reads the "Value" field as a string and
      /// yields ExpenesesItem(name, value).
      /// </summary>
      public override JsonParser<ExpenesesItem> Invoke(string name)
      {
        return jparser.Bind<string, ExpenesesItem>(JsonParseUtil.atAs<string>("Value", new JTokenIdToString()), new ExpenseParserFromValue(name));
      }
    }

    [Serializable]
    internal sealed class JTokenFieldToString : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenFieldToString()
      {
      }

      /// <summary>
      /// Same conversion again. ExpenseIdParserFactory uses it for the "ID" field.
      /// </summary>
      public override string Invoke(JToken value)
      {
        object obj = value;
        if (obj != null)
        {
          IFormattable formattable = obj as IFormattable;
          if (formattable != null)
            return formattable.ToString(null, CultureInfo.InvariantCulture);
          return obj.ToString();
        }
        return "";
      }
    }

    [Serializable]
    internal sealed class ExpenseIdTupleParser : FSharpFunc<string, JsonParser<Tuple<string, ObservableItems<ExpenesesItem>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ExpenesesItem[] items;

      [DebuggerNonUserCode]
      internal ExpenseIdTupleParser(ExpenesesItem[] items)
      {
          this.items = items;
      }

      /// <summary>
      /// Wraps the already parsed items in a new ObservableItems and pairs them with the ID that
      /// was read.
      /// </summary>
      public override JsonParser<Tuple<string, ObservableItems<ExpenesesItem>>> Invoke(string id)
      {
        return jparser.Return<Tuple<string, ObservableItems<ExpenesesItem>>>(Tuple.Create<string, ObservableItems<ExpenesesItem>>(id, new ObservableItems<ExpenesesItem>(this.items)));
      }
    }

    [Serializable]
    internal sealed class ExpenseIdParserFactory : FSharpFunc<ExpenesesItem[], JsonParser<Tuple<string, ObservableItems<ExpenesesItem>>>>
    {
      [DebuggerNonUserCode]
      internal ExpenseIdParserFactory()
      {
      }

      /// <summary>
      /// Runs after the expense items are parsed. It reads "ID" from the same token and yields an
      /// (ID, items) tuple, which ExpenseMapBuilder collects.
      /// </summary>
      public override JsonParser<Tuple<string, ObservableItems<ExpenesesItem>>> Invoke(ExpenesesItem[] items)
      {
        return jparser.Bind<string, Tuple<string, ObservableItems<ExpenesesItem>>>(JsonParseUtil.atAs<string>("ID", new JTokenFieldToString()), new ExpenseIdTupleParser(items));
      }
    }

    [Serializable]
    internal sealed class ExpenseMapBuilder : FSharpFunc<Tuple<string, ObservableItems<ExpenesesItem>>[], JsonParser<FSharpMap<string, ObservableItems<ExpenesesItem>>>>
    {
      [DebuggerNonUserCode]
      internal ExpenseMapBuilder()
      {
      }

      public override JsonParser<FSharpMap<string, ObservableItems<ExpenesesItem>>> Invoke(Tuple<string, ObservableItems<ExpenesesItem>>[] pairs)
      {
        // MapModule.OfArray keeps the last tuple for a repeated ID. For example, ("A", x) followed
        // by ("A", y) maps "A" to y.
        return jparser.Return<FSharpMap<string, ObservableItems<ExpenesesItem>>>(MapModule.OfArray<string, ObservableItems<ExpenesesItem>>(pairs));
      }
    }

    [Serializable]
    internal sealed class CellIdInputPairSelector : FSharpFunc<PositionDetailListCellVM, Tuple<string, int>>
    {
      [DebuggerNonUserCode]
      internal CellIdInputPairSelector()
      {
      }

      public override Tuple<string, int> Invoke(PositionDetailListCellVM x)
      {
        // The explicit conversion truncates toward zero, so 12.9 becomes 12. A value outside the
        // int range throws OverflowException.
        return Tuple.Create<string, int>(x.Id, (int) x.InputNum);
      }
    }

    [Serializable]
    internal sealed class CellIsOrderSelector : FSharpFunc<PositionDetailListCellVM, bool>
    {
      [DebuggerNonUserCode]
      internal CellIsOrderSelector()
      {
      }

      public override bool Invoke(PositionDetailListCellVM x)
      {
        return x.IsOrder;
      }
    }

    [Serializable]
    internal sealed class OrderPopupWithPairsAction : FSharpFunc<object, Unit>
    {
      public BasePositionDetailListViewModel @this;
      public Side reSid;
      public CashMrgn reCMgn;
      public FSharpOption<Tuple<AccountType, MarginTerm>> hensaiPrm;

      /// <summary>
      /// Opens an order popup for every cell marked for order. It sends the cells' (Id, InputNum)
      /// pairs in detailList order. If no cell is marked, the popup still gets Some of an empty
      /// array.
      /// </summary>
      public override Unit Invoke(object parameter)
      {
        CellIdInputPairSelector selector = new CellIdInputPairSelector();
        ObservableCollection<PositionDetailListCellVM> detailList = this.@this.detailList;
        Tuple<string, int>[] array = SeqModule.ToArray<Tuple<string, int>>(SeqModule.Map<PositionDetailListCellVM, Tuple<string, int>>(selector, SeqModule.Filter<PositionDetailListCellVM>(new CellIsOrderSelector(), detailList)));
        return this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(OrderPanelsUtil.toOrderPanelVMWithPosIds(this.@this.cmdy, new Ticket(this.@this.secT, this.@this.symbol, this.@this.exchange), FSharpOption<Side>.Some(this.reSid), this.reCMgn, this.hensaiPrm, FSharpOption<Tuple<string, int>[]>.Some(array))));
      }
    }

    [Serializable]
    internal sealed class ValidateAction : FSharpFunc<Unit, Unit>
    {
      public BasePositionDetailListViewModel @this;

      /// <summary>
      /// Adapts the view model's validate method to an FSharpFunc so cells can trigger validation.
      /// </summary>
      public override Unit Invoke(Unit unit)
      {
        this.@this.validate();
        return null;
      }
    }

    [Serializable]
    internal sealed class CellIsOrderFilter : FSharpFunc<PositionDetailListCellVM, bool>
    {
      [DebuggerNonUserCode]
      internal CellIsOrderFilter()
      {
      }

      /// <summary>
      /// True for cells marked for order.
      /// </summary>
      public override bool Invoke(PositionDetailListCellVM x)
      {
        return x.IsOrder;
      }
    }

    [Serializable]
    internal sealed class ConvertFromJsonAction : FSharpFunc<JToken, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public BasePositionDetailListViewModel objectArg;

      [DebuggerNonUserCode]
      internal ConvertFromJsonAction(BasePositionDetailListViewModel objectArg)
      {
          this.objectArg = objectArg;
      }

      /// <summary>
      /// Hands the token to the view model's ConvF and returns unit.
      /// </summary>
      public override Unit Invoke(JToken token)
      {
        objectArg.ConvF(token);
        return null;
      }
    }

    [Serializable]
    internal sealed class CellInputCollector : FSharpFunc<PositionDetailListCellVM, Unit>
    {
      public Dictionary<string, decimal> Amounts;

      [DebuggerNonUserCode]
      internal CellInputCollector(Dictionary<string, decimal> amounts)
      {
          this.Amounts = amounts;
      }

      /// <summary>
      /// Dictionary.Add throws ArgumentException on a repeated Id. The dictionary must therefore
      /// start without these IDs, and each cell's Id must be unique.
      /// </summary>
      public override Unit Invoke(PositionDetailListCellVM cellVm)
      {
        this.Amounts.Add(cellVm.Id, cellVm.InputNum);
        return null;
      }
    }

    [Serializable]
    internal sealed class RepaymentJsonSaver : FSharpFunc<JToken, Unit>
    {
      public PositionRepaymentSpecifiedViewModel @this;
      public JToken PosJson;
      public Dictionary<string, decimal> Amounts;

      /// <summary>
      /// Passes the incoming token, the captured position JSON and the collected amounts to
      /// convSAF.
      /// </summary>
      public override Unit Invoke(JToken jt)
      {
        this.@this.convSAF(jt, this.PosJson, this.Amounts);
        return null;
      }
    }

    [Serializable]
    internal sealed class UnitNoOpFunction : FSharpFunc<Unit, Unit>
    {
      [DebuggerNonUserCode]
      internal UnitNoOpFunction()
      {
      }

      /// <summary>
      /// Callback that does nothing, for slots that need an FSharpFunc but no action.
      /// </summary>
      public override Unit Invoke(Unit unit)
      {
        return null;
      }
    }

    [Serializable]
    internal sealed class JObjectToTupleEnumerable : FSharpFunc<JToken, IEnumerable<Tuple<string, string>>>
    {
      [DebuggerNonUserCode]
      internal JObjectToTupleEnumerable()
      {
      }

      public override IEnumerable<Tuple<string, string>> Invoke(JToken x)
      {
        // The cast throws InvalidCastException if the token is not a JSON object. FlattenJson is
        // called with false and an empty string.
        return RestUtil.FlattenJson(false, "", (JObject) x);
      }
    }

    [Serializable]
    internal sealed class RepaymentCellBuilder<TItems> : FSharpFunc<KVOwner, Unit> where TItems : ObservableItems<ExpenesesItem>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Dictionary<string, decimal> Amounts;
      public FSharpMap<string, TItems> list;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PositionRepaymentSpecifiedViewModel @this;

      internal RepaymentCellBuilder(Dictionary<string, decimal> Amounts, FSharpMap<string, TItems> list, PositionRepaymentSpecifiedViewModel @this)
      {
          this.Amounts = Amounts;
          this.list = list;
          this.@this = @this;
      }

      /// <summary>
      /// Skips any record without a Symbol, or whose ID fails isCheck. It then looks up the expense
      /// items for the ID and skips the record if there are none.
      /// </summary>
      public override Unit Invoke(KVOwner kv)
      {
        FSharpOption<string> fsharpOption1 = MapModule.TryFind<string, string>("Symbol", kv.KeyValues.map);
        FSharpOption<string> fsharpOption2 = MapModule.TryFind<string, string>("ID", kv.KeyValues.map);
        if (fsharpOption1 == null || !this.@this.isCheck(fsharpOption2.Value))
          return null;
        FSharpOption<TItems> fsharpOption3 = MapModule.TryFind<string, TItems>(fsharpOption2.Value, this.list);
        bool flag = this.@this.isCheck(fsharpOption2.Value);
        if (fsharpOption3 == null || !flag)
          return null;
        bool isCanHensai = PositionDetaliUtil.isCanHensai(kv);
        // A stored amount becomes the cell's starting input. For example, with Amounts {"P1":
        // 300}, the cell for P1 starts at 300, and the cell for P2 gets None.
        if (this.Amounts.ContainsKey(fsharpOption2.Value))
          this.@this.detailList.Add(new PositionDetailListCellVM(isCanHensai, kv, fsharpOption3.Value, this.@this.validate, this.@this.postVMsg, FSharpOption<decimal>.Some(this.Amounts[fsharpOption2.Value])));
        else
          this.@this.detailList.Add(new PositionDetailListCellVM(isCanHensai, kv, fsharpOption3.Value, this.@this.validate, this.@this.postVMsg, null));
        return null;
      }
    }

    [Serializable]
    internal sealed class SetCheckAction : FSharpFunc<PositionDetailListCellVM, Unit>
    {
      public FSharpRef<bool> _isAllCheck;

      [DebuggerNonUserCode]
      internal SetCheckAction(FSharpRef<bool> _isAllCheck)
      {
          this._isAllCheck = _isAllCheck;
      }

      /// <summary>
      /// Reads the shared ref at call time, so each cell receives the select-all value current when
      /// it is visited.
      /// </summary>
      public override Unit Invoke(PositionDetailListCellVM x)
      {
        x.SetCheckCmd(this._isAllCheck.contents);
        return null;
      }
    }

    [Serializable]
    internal sealed class CanHensaiCellFilter : FSharpFunc<PositionDetailListCellVM, bool>
    {
      [DebuggerNonUserCode]
      internal CanHensaiCellFilter()
      {
      }

      public override bool Invoke(PositionDetailListCellVM x)
      {
        return PositionDetaliUtil.isCanHensai(x.KVOwner);
      }
    }

    [Serializable]
    internal sealed class SelectAllToggleAction : FSharpFunc<Unit, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PositionDetailListViewModel @this;
      public FSharpFunc<bool, Unit> setIsAllCheck;
      public FSharpRef<bool> _isAllCheck;

      /// <summary>
      /// Flips the select-all state, applies it to every cell that passes isCanHensai, then
      /// validates. Cells that cannot be repaid keep their own check state.
      /// </summary>
      public override Unit Invoke(Unit unit)
      {
        // Runs before the cells are visited, so SetCheckAction reads _isAllCheck only after
        // setIsAllCheck has run.
        this.setIsAllCheck.Invoke(!this._isAllCheck.contents);
        SetCheckAction setCheckAction = new SetCheckAction(this._isAllCheck);
        ObservableCollection<PositionDetailListCellVM> detailList = this.@this.detailList;
        SeqModule.Iterate<PositionDetailListCellVM>(setCheckAction, SeqModule.Filter<PositionDetailListCellVM>(new CanHensaiCellFilter(), detailList));
        return this.@this.validate.Invoke(null);
      }
    }

    [Serializable]
    internal sealed class CellOrderCollector : FSharpFunc<PositionDetailListCellVM, Unit>
    {
      public Dictionary<string, bool> Flags;

      [DebuggerNonUserCode]
      internal CellOrderCollector(Dictionary<string, bool> flags)
      {
          this.Flags = flags;
      }

      /// <summary>
      /// Stores each cell's order flag by Id. As with CellInputCollector, a repeated Id makes Add
      /// throw.
      /// </summary>
      public override Unit Invoke(PositionDetailListCellVM cellVm)
      {
        this.Flags.Add(cellVm.Id, cellVm.IsOrder);
        return null;
      }
    }

    [Serializable]
    internal sealed class DetailSaveAction : FSharpFunc<JToken, Unit>
    {
      public PositionDetailListViewModel @this;
      public JToken PosJson;
      public Dictionary<string, bool> Flags;

      internal DetailSaveAction(PositionDetailListViewModel @this, JToken PosJson, Dictionary<string, bool> Flags)
      {
          this.@this = @this;
          this.PosJson = PosJson;
          this.Flags = Flags;
      }

      /// <summary>
      /// Passes the token, the position JSON and the collected order flags to convSAF.
      /// </summary>
      public override Unit Invoke(JToken jt)
      {
        this.@this.convSAF(jt, this.PosJson, this.Flags);
        return null;
      }
    }

    [Serializable]
    internal sealed class UnitPassThrough : FSharpFunc<Unit, Unit>
    {
      [DebuggerNonUserCode]
      internal UnitPassThrough()
      {
      }

      public override Unit Invoke(Unit unit)
      {
        return null;
      }
    }

    [Serializable]
    internal sealed class CellIdSelector : FSharpFunc<PositionDetailListCellVM, string>
    {
      [DebuggerNonUserCode]
      internal CellIdSelector()
      {
      }

      /// <summary>
      /// Reads the ID from the cell's KVOwner key values, not from the cell's Id property.
      /// </summary>
      public override string Invoke(PositionDetailListCellVM x)
      {
        return x.KVOwner.KeyValues["ID"];
      }
    }

    [Serializable]
    internal sealed class CellOrderFilter : FSharpFunc<PositionDetailListCellVM, bool>
    {
      [DebuggerNonUserCode]
      internal CellOrderFilter()
      {
      }

      public override bool Invoke(PositionDetailListCellVM x)
      {
        return x.IsOrder;
      }
    }

    [Serializable]
    internal sealed class DetailOrderPopupAction : FSharpFunc<object, Unit>
    {
      public PositionDetailListViewModel @this;

      internal DetailOrderPopupAction(PositionDetailListViewModel @this)
      {
          this.@this = @this;
      }

      /// <summary>
      /// Collects the IDs of the cells marked for order, in list order. It then pushes a new
      /// repayment view model built from the current KVOwner and those IDs onto navigation, rather
      /// than opening a popup.
      /// </summary>
      public override Unit Invoke(object parameter)
      {
        CellIdSelector selector = new CellIdSelector();
        ObservableCollection<PositionDetailListCellVM> positionDetailListCell = this.@this.detailList;
        string[] array = SeqModule.ToArray<string>(SeqModule.Map<PositionDetailListCellVM, string>(selector, SeqModule.Filter<PositionDetailListCellVM>(new CellOrderFilter(), positionDetailListCell)));
        return this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new PositionRepaymentSpecifiedViewModel(this.@this.kvOwner, array)));
      }
    }

    [Serializable]
    internal sealed class JObjectFieldTuples : FSharpFunc<JToken, IEnumerable<Tuple<string, string>>>
    {
      [DebuggerNonUserCode]
      internal JObjectFieldTuples()
      {
      }

      public override IEnumerable<Tuple<string, string>> Invoke(JToken x)
      {
        return RestUtil.FlattenJson(false, "", (JObject) x);
      }
    }

    [Serializable]
    internal sealed class DetailCellBuilder<TItems> : FSharpFunc<KVOwner, Unit> where TItems : ObservableItems<ExpenesesItem>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Dictionary<string, bool> Flags;
      public FSharpMap<string, TItems> list;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PositionDetailListViewModel @this;

      internal DetailCellBuilder(Dictionary<string, bool> Flags, FSharpMap<string, TItems> list, PositionDetailListViewModel @this)
      {
          this.Flags = Flags;
          this.list = list;
          this.@this = @this;
      }

      /// <summary>
      /// Skips any record without a Symbol or without expense items for its ID. Unlike
      /// RepaymentCellBuilder, it applies no isCheck filter and passes no starting amount.
      /// </summary>
      public override Unit Invoke(KVOwner kv)
      {
        FSharpOption<string> fsharpOption1 = MapModule.TryFind<string, string>("Symbol", kv.KeyValues.map);
        FSharpOption<string> fsharpOption2 = MapModule.TryFind<string, string>("ID", kv.KeyValues.map);
        if (fsharpOption1 == null)
          return null;
        FSharpOption<TItems> fsharpOption3 = MapModule.TryFind<string, TItems>(fsharpOption2.Value, this.list);
        if (fsharpOption3 == null)
          return null;
        // An ID with no stored flag, or with a stored true, uses isCanHensai. A stored false
        // forces false. For example, Flags {"P1": false} makes P1 not orderable even if it could
        // be repaid.
        bool flag = !this.Flags.ContainsKey(fsharpOption2.Value) ? PositionDetaliUtil.isCanHensai(kv) : (this.Flags[fsharpOption2.Value] ? PositionDetaliUtil.isCanHensai(kv) : false);
        this.@this.detailList.Add(new PositionDetailListCellVM(flag, kv, fsharpOption3.Value, this.@this.validate, this.@this.postVMsg, null));
        return null;
      }
    }
  }
}
