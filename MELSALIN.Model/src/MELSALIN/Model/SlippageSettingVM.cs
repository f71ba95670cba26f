/*
 * Keeps a slippage choice as a no-slippage flag plus an optional whole-number slippage; each
 * select method sets both together, so after either call the flag is true exactly when the option
 * is None.
 */
using System;
using System.Windows.Input;
using Microsoft.FSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.ModelCommonUtil;
using MELSALIN.Model.Core;
using Trading.Orders;

namespace MELSALIN.Model
{
  [Serializable]
  public class SlippageSettingVM : ViewModelBase
  {
    internal Subject<FSharpOption<int>> tSlippageSub;
    internal Subject<bool> _checkedNo;
    internal NumBoxVM _numBox;

    public Subject<bool> CheckedNoSub
    {
      get
      {
        return this._checkedNo;
      }
    }

    public NumBoxVM SlippageNumBoxVM
    {
      get
      {
        return this._numBox;
      }
    }

    public ICommand SeleNoCmd
    {
      get
      {
        return VmUtil.toEverCmd(new SlippageHandlers.SelectNoHandler(this));
      }
    }

    public ICommand SeleValCmd
    {
      get
      {
        return VmUtil.toEverCmd(new SlippageHandlers.SelectValHandler(this));
      }
    }

    internal void _selectNo()
    {
      this._checkedNo.Value = true;
      // A null FSharpOption is F#'s None, so no slippage value is held.
      this.tSlippageSub.Value = (FSharpOption<int>) null;
    }

    internal void _selectVal()
    {
      this._checkedNo.Value = false;
      Subject<FSharpOption<int>> tSlippageSub = this.tSlippageSub;
      // An empty number box becomes Some 0; otherwise the decimal is truncated toward zero, e.g.
      // 2.9 gives 2, and a value beyond the int range throws OverflowException.
      FSharpOption<decimal> fsharpOption = this._numBox.NumOptSub.Value;
      int? nullable;
      if (fsharpOption == null)
        nullable = new int?(0);
      else
        nullable = new int?((int) (decimal) fsharpOption.Value);
      tSlippageSub.Value = FSharpOption<int>.Some(nullable.Value);
    }
  }
}
