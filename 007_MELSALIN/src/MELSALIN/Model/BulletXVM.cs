using Microsoft.FSharp.Core;
using System;
using System.Windows.Input;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    /// <summary>
    /// Dialog that asks for the trading password before running one order or all orders. The OneCmd
    /// and AllCmd commands and their subjects distinguish the two cases.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class BulletXVM : Core.ViewModelBase
    {
        internal string btnS;
        public string BtnTitle => btnS;

        /// <summary>
        /// A bulk request (req, for securities of secT) that asks first whether it is for this
        /// symbol only (oneS) or for all (allS); once one is chosen, ExecuteCmd posts bodyF(all?)
        /// (password) and, on success, keeps the password as the save choices say.
        /// </summary>
        public BulletXVM(BaseDef.SecT secT, string req, string btnS, string oneS, string allS, FSharpFunc<bool, FSharpFunc<string, string>> bodyF)
        {
            this.btnS = btnS;
            _oneS = oneS;
            _allS = allS;
            FSharpFunc<ViewMessage, Unit> postVMsg = new Trading.Orders.BulletOrderClosures.BulletViewMessageHandler(this);
            // None until the user picks one symbol (Some false) or all (Some true).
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
            Tuple<ICommand, FSharpFunc<Unit, Unit>> execCmd = Core.VmUtil.toAsyncCmd(new Trading.Orders.BulletOrderClosures.SubjectHasValue(asAllOptSub), new Trading.Orders.BulletOrderClosures.ConstantAsync(exec));
            _execCmd = execCmd.Item1;
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable<FSharpOption<bool>>(asAllOptSub.AsObservable(), new Trading.Orders.BulletOrderClosures.ExecuteCommandCanExecute(execCmd.Item2));
            _oneCmd = Core.VmUtil.toEverCmd(new Trading.Orders.BulletOrderClosures.SetSubjectFalse(asAllOptSub));
            _allCmd = Core.VmUtil.toEverCmd(new Trading.Orders.BulletOrderClosures.SetSubjectTrue(asAllOptSub));
        }

        internal string _oneS;
        public string OneS { get => _oneS; }

        internal string _allS;

        public string AllS { get => _allS; }

        internal Subject<bool> _asOneSub;

        public Subject<bool> AsOneSub { get => _asOneSub; }

        internal Subject<bool> _asAllSub;

        public Subject<bool> AsAllSub { get => _asAllSub; }

        internal FSharpFunc<bool, Unit> _setSaveToSetting;
        internal FSharpFunc<bool, Unit> _setSaveToMem;
        internal FSharpFunc<string, Unit> _setPass;

        internal FSharpRef<bool> _saveToSetting;
        internal FSharpRef<bool> _saveToMem;
        internal FSharpRef<string> _pass;

        /// <summary>
        /// The setters go through the injected functions rather than writing to the refs directly.
        /// This lets the owner validate or persist the value, and the getters then read whatever
        /// the owner stored.
        /// </summary>
        public string Pass
        {
            get => _pass.contents;
            set => _setPass.Invoke(value);
        }

        public bool SaveToMem
        {
            get => _saveToMem.contents;
            set => _setSaveToMem.Invoke(value);
        }

        public bool SaveToSetting
        {
            get => _saveToSetting.contents;
            set => _setSaveToSetting.Invoke(value);
        }

        internal ICommand _execCmd;
        public ICommand ExecuteCmd => _execCmd;

        /// <summary>
        /// The text is read from Environment on every access, so it is not captured when the dialog
        /// is built.
        /// </summary>
        public string ExecPassStr
        {
            get
            {
               var execPass = Environment.ExecPassStr;
                return execPass;
            }
        }

        internal ICommand _oneCmd;
        public ICommand OneCmd => _oneCmd;

        internal ICommand _allCmd;
        public ICommand AllCmd => _allCmd;
    }

    /// <summary>Cancels the open orders of a symbol (name), or of all symbols, of commodity.</summary>
    [Serializable]
    public class BulletCancelVM : BulletXVM
    {
        public BulletCancelVM(BaseDef.Commodity commodity, BaseDef.SecT secT, string symbol, string name)
            : base(secT, ModelCommonUtil.modReqByCom.Invoke(commodity, "BulletCancel"), "一括取消", name, "全銘柄", new Trading.Orders.BulletOrderClosures.BulletCancelBodyBuilder(commodity, symbol))
        {
        }
    }

    /// <summary>Closes the positions of a symbol (name), or of all symbols, of commodity.</summary>
    [Serializable]
    public class BulletCloseVM : BulletXVM
    {
        public BulletCloseVM(BaseDef.Commodity commodity, BaseDef.SecT secT, string symbol, string name)
            : base(secT, ModelCommonUtil.modReqByCom.Invoke(commodity, "BulletClose"), "一括決済", name, "全銘柄", new Trading.Orders.BulletOrderClosures.BulletCloseBodyBuilder(commodity, symbol))
        {
        }
    }

    /// <summary>Request bodies of the bulk cancel and close.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class BulletXUtil
    {
        /// <summary>
        /// The commodity and trading password, and the symbol unless the request is for all
        /// symbols.
        /// </summary>
        internal static string bulletBody(BaseDef.Commodity com, string symbol, bool asAll, string pass)
        {
            var items = new System.Collections.Generic.List<Tuple<string, JsonRenderUtil.JRVal>>
            {
                Tuple.Create("Commodity", JsonRenderUtil.JRVal.NewJRInt((int)com)),
                Tuple.Create("TradePassword", JsonRenderUtil.JRVal.NewJRStr(pass))
            };
            if (!asAll)
                items.Add(Tuple.Create("Symbol", JsonRenderUtil.JRVal.NewJRStr(symbol)));
            return JsonRenderUtil.renderJson(JsonRenderUtil.JRVal.NewJRObj(Microsoft.FSharp.Collections.ListModule.OfSeq(items)));
        }

        public static string bulletCancelBody(BaseDef.Commodity com, string symbol, bool asAll, string pass) => bulletBody(com, symbol, asAll, pass);

        public static string bulletCloseBody(BaseDef.Commodity com, string symbol, bool asAll, string pass) => bulletBody(com, symbol, asAll, pass);
    }
}
