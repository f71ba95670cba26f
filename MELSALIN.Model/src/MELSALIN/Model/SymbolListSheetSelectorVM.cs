/*
 * Lists the symbol list sheets from the manager as key-value rows for a picker and reports the
 * chosen sheet to a caller. The rows are built once in the constructor, so later sheet changes do
 * not show until a new instance is made. Selecting calls selectF and then asks the view to close
 * the overlay, while cancelling only closes it.
 */
namespace MELSALIN.Model {
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using SymbolListSheet = SymbolList.SymbolListSheet;
    using ViewModelBase = MELSALIN.Model.Core.ViewModelBase;
    using JToken = Newtonsoft.Json.Linq.JToken;
    using Unit = Microsoft.FSharp.Core.Unit;
    
    [Serializable]
    public class SymbolListSheetSelectorVM : ViewModelBase {
        
        internal FSharpFunc<string, Unit> selectF;
        
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        
        internal FSharpList<KVOwner> _kvList;
        
        internal int initStage;
        
        public SymbolListSheetSelectorVM(FSharpFunc<string, Unit> selectF) {
            this.selectF = selectF;
            postVMsg = new Trading.Orders.SymbolListParsers.SelectorMessagePoster(this);
            // Each sheet returned by GetSymbolListSheetList is mapped through SheetKvMaker, which
            // holds this instance, and the manager's order is kept.
            _kvList = ListModule.Map(new Trading.Orders.SymbolListParsers.SheetKvMaker { @this = this }, MELSALIN.Services.resolve<SymbolList.ISymbolListMgr>().GetSymbolListSheetList());
            initStage = 1;
        }
        
        public FSharpList<KVOwner> ResultList {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _kvList;
            }
        }
        
        /// <summary>
        /// The callback runs before the close message is posted, so it gets the selection while the
        /// overlay is still open.
        /// </summary>
        public void SelectSheet(string ind) {
            if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            selectF.Invoke(ind);
            postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
        }
        
        public ICommand CancelCmd {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                // A fresh command is built on each read; it posts the same close message as
                // SelectSheet but calls no callback.
                return MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromFunc((Func<Unit, Unit>)(_ => {
                                    postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
                                    return null;
                                })));
            }
        }
        
        /// <summary>
        /// Row keys are Index from the sheet No, SheetName, and SymbolCount from RegisteredCount,
        /// with both numbers as decimal strings. For example, No 3 with 12 registered symbols gives
        /// "3" and "12".
        /// </summary>
        internal KVOwner makeKV(SymbolListSheet item) {
            KVOwner kv = new KVOwner();
            kv.SetKV(Microsoft.FSharp.Core.Operators.CreateSequence<Tuple<string, string>>(ListModule.OfArray<Tuple<string, string>>(new Tuple<string, string>[] {
                            new Tuple<string, string>("Index", item.No.ToString()),
                            new Tuple<string, string>("SheetName", item.Name),
                            new Tuple<string, string>("SymbolCount", item.RegisteredCount.ToString())})));
            return kv;
        }
    }
}
