/*
 * Backs one row of a position list. It exposes the row's key-value data and a command that opens a
 * sell-order popup for that position. The command runs toSellOrder, which reads the row's values,
 * builds a position summary and a sell order mode, and sends the popup message to the handler
 * given at construction. Any failure while parsing or building is logged, and no popup is shown.
 */
namespace ElnoRex.FS
{
  using System;
  using System.Globalization;
  using System.Runtime.CompilerServices;
  using System.Windows.Input;
  using App.OrderFlow;
  using Microsoft.FSharp.Core;
  using MELSALIN.Model;
  using MELSALIN.Model.Core;
  using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;
  using static MELSALIN.Common.Log;
  using Exception = System.Exception;

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class SimplePositionListCellVM : ViewModelBase
  {
    internal FSharpFunc<ViewMessage, Unit> viewMessageHandler;
    internal KVOwner kVOwner;
    internal int initLevel;

    public SimplePositionListCellVM(FSharpFunc<ViewMessage, Unit> viewMessageHandler, KVOwner kVOwner)
    {
      this.viewMessageHandler = viewMessageHandler;
      this.kVOwner = kVOwner;
      this.initLevel = 1;
    }

    public KVOwner KVOwner
    {
      get
      {
        // Every member checks initLevel, which the constructor sets to 1 as its last step, so a
        // call made before construction finishes goes to FailInit.
        if (initLevel < 1)
          FailInit();
        return this.kVOwner;
      }
    }

    public KVMapWrapper KV
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this.kVOwner.KV;
      }
    }

    public ICommand ToSellOrderCmd
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        // A new command is built on each read. Its action runs toSellOrder on this cell.
        return VmUtil.toEverCmd(new ClosureHelpers.ToSellOrderAction(this));
      }
    }

    internal void toSellOrder()
    {
      try
      {
        // These three values are parsed as integers and cast straight to the model enums, so the
        // row must carry their numeric codes.
        int accT = LanguagePrimitives.ParseInt32(this.kVOwner.KV["AccountType"]);
        int side = LanguagePrimitives.ParseInt32(this.kVOwner.KV["Side"]);
        int mrgnTt = LanguagePrimitives.ParseInt32(this.kVOwner.KV["MarginTradeType"]);

        // Quantities and prices are parsed with NumberStyles.Float and the invariant culture, so
        // "1500.5" or "1.5E3" parse whatever the user's locale is. A grouped value such as "1,500"
        // throws and lands in the catch below.
        var posSum = new MELSALIN.Model.CommonType.PosSum((MELSALIN.Model.BaseDef.AccountType) accT,
          (MELSALIN.Model.BaseDef.Side) side,
          (MELSALIN.Model.BaseDef.MarginTerm) mrgnTt, decimal.Parse(this.kVOwner.KV["LeavesQty"], NumberStyles.Float, CultureInfo.InvariantCulture),
          decimal.Parse(this.kVOwner.KV["HoldQty"], NumberStyles.Float, CultureInfo.InvariantCulture),
          decimal.Parse(this.kVOwner.KV["PositionValue"], NumberStyles.Float, CultureInfo.InvariantCulture),
          decimal.Parse(this.kVOwner.KV["PositionPrice"], NumberStyles.Float, CultureInfo.InvariantCulture));
        var ordMode = SimpleOrdMode.NewSOMSell(posSum);
        var secT = ModelCommonUtil.kvSecT(this.kVOwner);
        var kvOwner = this.kVOwner;
        string str1 = kvOwner.KV["Symbol"];
        kvOwner = this.kVOwner;
        string str2 = kvOwner.KV["Exchange"];
        // The order popup gets the row's security type, symbol, and exchange (converted from its
        // text form by sToEx). Passed to NewSOMSell, the position summary makes it a sell order
        // against this position.
        var viewModelBase = (ViewModelBase) new SimpleOrderVM(ordMode, secT, str1, ModelCommonUtil.sToEx(str2));
        var viewMessage = ViewMessage.NewVMShowAsPopup2(viewModelBase, false, false);
        this.viewMessageHandler.Invoke(viewMessage);
      }
      catch (Exception ex)
      {
        // When the thrown value arrived wrapped in RuntimeWrappedException, the wrapped object is
        // logged instead of the wrapper. Either way, the text goes to the error log.
        Exception exception = ex is RuntimeWrappedException ? (Exception) ((RuntimeWrappedException) ex).WrappedException : ex;
        string str = exception.ToString();
        logF.Invoke(LogType.LTERR, str);
      }
    }
  }
}
