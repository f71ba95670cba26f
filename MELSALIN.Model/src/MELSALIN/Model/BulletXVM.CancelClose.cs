using Microsoft.FSharp.Core;
using System;
using System.Windows.Input;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    public partial class BulletXVM
    {
        /// <summary>
        /// btnS titles the execute button, oneS and allS the two choices. Execute stays disabled
        /// until one choice is picked; it then posts req for secT with the body bodyF makes from
        /// the choice (true for all) and the entered password.
        /// </summary>
        public BulletXVM(string btnS, string oneS, string allS, BaseDef.SecT secT, string req, FSharpFunc<bool, FSharpFunc<string, string>> bodyF)
        {
            this.btnS = btnS;
            _oneS = oneS;
            _allS = allS;
            FSharpFunc<ViewMessage, Unit> postVMsg = new Trading.Orders.BulletOrderClosures.BulletViewMessageHandler(this);
            // None until the user picks one of the two choices.
            Subject<FSharpOption<bool>> asAllOptSub = new Subject<FSharpOption<bool>>(null);
            _asOneSub = strongObToSub<bool>(Microsoft.FSharp.Control.ObservableModule.Map<FSharpOption<bool>, bool>(new Trading.Orders.BulletOrderClosures.NotOptionBool(), asAllOptSub.AsObservable())).Item1;
            _asAllSub = strongObToSub<bool>(Microsoft.FSharp.Control.ObservableModule.Map<FSharpOption<bool>, bool>(new Trading.Orders.BulletOrderClosures.OptionBoolValue(), asAllOptSub.AsObservable())).Item1;
            var passSet = OrderUtil.tradePassSet(this);
            _pass = passSet.Item1;
            _setPass = passSet.Item2;
            _saveToMem = passSet.Item3;
            _setSaveToMem = passSet.Item4;
            _saveToSetting = passSet.Item5;
            _setSaveToSetting = passSet.Item6;
            Microsoft.FSharp.Control.FSharpAsync<Unit> exec = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Trading.Orders.BulletOrderClosures.PostOrderAsync { @this = this, secT = secT, req = req, bodyF = bodyF, postVMsg = postVMsg, _asAllOptSub = asAllOptSub, updPassSaveSetting = passSet.Item7 });
            Tuple<ICommand, FSharpFunc<Unit, Unit>> cmd = Core.VmUtil.toAsyncCmd(new Trading.Orders.BulletOrderClosures.SubjectHasValue(asAllOptSub), new Trading.Orders.BulletOrderClosures.ConstantAsync(exec));
            _execCmd = cmd.Item1;
            FSharpFunc<FSharpOption<bool>, Unit> canE = new Trading.Orders.BulletOrderClosures.ExecuteCommandCanExecute(cmd.Item2);
            asAllOptSub.Changed += (sender, v) => canE.Invoke(v);
            _oneCmd = Core.VmUtil.toEverCmd(new Trading.Orders.BulletOrderClosures.SetSubjectFalse(asAllOptSub));
            _allCmd = Core.VmUtil.toEverCmd(new Trading.Orders.BulletOrderClosures.SetSubjectTrue(asAllOptSub));
        }
    }

    /// <summary>
    /// Cancels at once the open orders of commodity com: those of the symbol only, or all of them.
    /// </summary>
    [Serializable]
    public class BulletCancelVM : BulletXVM
    {
        public BulletCancelVM(BaseDef.Commodity com, BaseDef.SecT secT, string symbol, string name)
            : base("一括取消", name, "全銘柄", secT, "BulletCancel", new Trading.Orders.BulletOrderClosures.BulletCancelBodyBuilder(com, symbol))
        {
        }
    }

    /// <summary>
    /// Closes at once the positions of commodity com: those of the symbol only, or all of them.
    /// </summary>
    [Serializable]
    public class BulletCloseVM : BulletXVM
    {
        public BulletCloseVM(BaseDef.Commodity com, BaseDef.SecT secT, string symbol, string name)
            : base("一括返済", name, "全銘柄", secT, "BulletClose", new Trading.Orders.BulletOrderClosures.BulletCloseBodyBuilder(com, symbol))
        {
        }
    }

    /// <summary>
    /// Request bodies of the bulk cancel and bulk close: the mode, the password, the commodity and,
    /// unless all symbols are meant, the symbol.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class BulletXUtil
    {
        internal static string bulletBody(BaseDef.Commodity com, string symbol, bool asAll, string pass)
        {
            var fields = new System.Collections.Generic.List<Tuple<string, JsonRenderUtil.JRVal>> {
                Tuple.Create("CheckMode", JsonRenderUtil.JRVal.NewJRInt((int)BaseDef.ExecM.Normal)),
                Tuple.Create("TradePassword", JsonRenderUtil.JRVal.NewJRStr(pass)),
                Tuple.Create("Commodity", JsonRenderUtil.JRVal.NewJRInt((int)com)) };
            if (!asAll)
                fields.Add(Tuple.Create("Symbol", JsonRenderUtil.JRVal.NewJRStr(symbol)));
            return JsonRenderUtil.renderJson(JsonRenderUtil.JRVal.NewJRObj(Microsoft.FSharp.Collections.ListModule.OfSeq(fields)));
        }

        public static string bulletCancelBody(BaseDef.Commodity com, string symbol, bool asAll, string pass) => bulletBody(com, symbol, asAll, pass);

        public static string bulletCloseBody(BaseDef.Commodity com, string symbol, bool asAll, string pass) => bulletBody(com, symbol, asAll, pass);
    }
}
