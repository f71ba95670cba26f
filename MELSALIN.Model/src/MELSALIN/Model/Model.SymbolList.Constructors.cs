using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
namespace MELSALIN.Model
{
    public static partial class SymbolList
    {
        public partial class SymbolListApiService
        {
            /// <summary>
            /// The sheet-list reply is read as its per-sheet maximum, then "SheetList" (OnMaxCount).
            /// </summary>
            public SymbolListApiService()
            {
                this.syncParser2 = JsonParseUtil.jparser.Bind<int, FSharpList<SymbolList.SymbolListSheet>>(JsonParseUtil.atAs<int>("MaxCount", new SymbolList.MaxCountReader()), new SymbolList.OnMaxCount());
            }
        }

        public partial class SymbolListLocalService
        {
            /// <summary>
            /// The local store holds one sheet (SheetNo, SheetName, SymbolList) in one file; with
            /// nothing stored it is sheet 0 under the default name BuildSheet gives key 0, limit 20.
            /// </summary>
            public SymbolListLocalService()
            {
                this.slLocalParser = JsonParseUtil.jparser.Bind<int, SymbolList.SymbolListSheet>(JsonParseUtil.atAs<int>("SheetNo", new SymbolList.LocalSheetNoReader()), new SymbolList.LocalOnSheetNo());
                this._storageMgr = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Storage.IStorageMgr>(MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr)));
                this._fileName = "symbolList.json";
                this.initialSymboListSheet = new SymbolList.SymbolListSheet(0, string.Format("シート{0}", (object)1), 0, 20, FSharpList<SymbolList.SymbolListItem>.Empty);
            }
        }

        public partial class SymbolListService
        {
            public SymbolListService(FSharpFunc<Unit, bool> isLocalStoreF)
            {
                this.isLocalStoreF = isLocalStoreF;
            }
        }

        public partial class SymbolListMgr
        {
            /// <summary>
            /// The data service picks the local store or the server per call; the sheets are
            /// rebuilt for every user the login manager announces, on the main thread.
            /// </summary>
            public SymbolListMgr()
            {
                this.@this = new FSharpRef<SymbolList.SymbolListMgr>(null);
                this.@this.contents = this;
                this._loginMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
                this._settingMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
                this._dataService = new SymbolList.SymbolListService(new SymbolList.IsLocalStoreFunc { @this = this });
                this.userListChanged = new FSharpEvent<Unit>();
                this._symbolChanged = new FSharpEvent<Tuple<SymbolList.SymbolListItem, bool>>();
                this._container = MapModule.Empty<int, SymbolList.SymbolListSheet>();
                this.initCount = 1;
                FSharpFunc<User, Unit> onUser = new SymbolList.InitializeFunc { @this = this };
                FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new SymbolList.BeginInvokeOnMain();
                this._d = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction(() => onUser.Invoke(u)))), this._loginMgr.CurrentUserOb);
            }
        }
    }
}
