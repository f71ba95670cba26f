using System;
using System.IO;
using System.Linq;
using AppCommon;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // The watch list (お気に入り) of a user without an account is kept in the app's storage: a
    // symbol registered on its sheet is saved there and is on the sheet again at the next start.
    [Collection("Forms")]
    public class SymbolListTests : IDisposable {
        readonly string dir = Path.Combine(Path.GetTempPath(), "t007-symlist-" + Guid.NewGuid().ToString("N"));
        readonly CommonUtil.SymbolListMgrParam shared = MELSALIN.Model.Environment.symbolListMgrParam;

        public SymbolListTests() {
            SettingStorageTests.UseFolder(dir);
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            // As the app's parameter gives it for a user without an account: the local store.
            MELSALIN.Model.Environment.symbolListMgrParam = new CommonUtil.SymbolListMgrParam(FuncConvert.FromFunc<Unit, bool>(_ => true));
            var login = new SettingStorageTests.OpenUserLogin();
            var storage = new Storage.StorageMgr(login);
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(login);
            MELSALIN.Services.regist<Storage.IStorageMgr>(storage);
            MELSALIN.Services.regist<Setting.ISettingMgr>(new Setting.SettingMgr(storage, login));
        }

        public void Dispose() {
            MELSALIN.Model.Environment.symbolListMgrParam = shared;
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        [Fact]
        public void ARegisteredSymbolIsOnTheSheetAndStillThereAtTheNextStart() {
            SymbolList.ISymbolListMgr mgr = new SymbolList.SymbolListMgr();
            Assert.Empty(mgr.GetSymbolListSheet(0).SymbolList);
            bool done = false, refused = false;
            mgr.SymbolRegister(0, SecT.Kabushiki, "7203", "7203", "1",
                FuncConvert.FromAction<Unit>(_ => done = true), FuncConvert.FromAction<Unit>(_ => refused = true));
            Assert.True(done);
            Assert.False(refused);
            Assert.Equal(new[] { "7203" }, mgr.GetSymbolListSheet(0).SymbolList.Select(i => i.Symbol));
            Assert.Equal(1, mgr.GetSymbolListSheet(0).RegisteredCount);

            SymbolList.ISymbolListMgr next = new SymbolList.SymbolListMgr();
            var item = Assert.Single(next.GetSymbolListSheet(0).SymbolList);
            Assert.Equal("7203", item.Symbol);
            Assert.Equal(SecT.Kabushiki, item.SecT);
            Assert.Equal("1", item.Exchange);
        }

        // An option row of the symbol search pairs a call and a put at one strike: ticking its
        // call gives the call to register.
        [Fact]
        public void TickingTheCallOfAnOptionRowGivesTheCallToRegister() {
            var call = new OptionSymbolSearchItem("138040018", "日経225 C 04月 40000", 40000m, "1", true);
            var put = new OptionSymbolSearchItem("148040018", "日経225 P 04月 40000", 40000m, "2", true);
            var cell = new OptionSymbolSearchCellVM(ExchangeCode.OsakaDerivative, "大証", call, put, SecT.NK225Option);
            cell.OnValidate.AddHandler((s, v) => v.Item2.Invoke(null));
            cell.CallChkInversion.Execute(null);
            var item = Assert.Single(cell.GetSelected());
            Assert.Equal("138040018", item.Symbol);
            Assert.Equal("日経225 C 04月 40000", item.SymbolName);
        }
    }
}
