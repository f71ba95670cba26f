using System;
using System.Collections.Generic;
using ElnoRex.FS;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Xunit;

namespace ElnoRex.Tests.ElnoRexFS {
    // The simple order list: tapping cancel on an order row opens the cancel popup for that
    // order only when the server marks the order as cancellable.
    [Collection("Forms")]   // it registers a setting manager (process-wide), as the app starts of that collection do
    public class SimpleOrderListTests {
        static (SimpleOrderListCellVM cell, List<ViewMessage> posted) Row(string canCancel) {
            var kvo = new KVOwner();
            ((IKVOwner)kvo).SetKV(new[] {
                Tuple.Create("CanCancelOrder", canCancel), Tuple.Create("SecurityType", "1"),
                Tuple.Create("Side", "2"), Tuple.Create("SymbolName", "トヨタ自動車"), Tuple.Create("ID", "20261214A01") });
            var posted = new List<ViewMessage>();
            var cell = new SimpleOrderListCellVM(FuncConvert.FromFunc<ViewMessage, Unit>(m => { posted.Add(m); return null; }), kvo);
            return (cell, posted);
        }

        [Fact]
        public void CancelOpensThePopupOnlyForACancellableOrder() {
            MELSALIN.Services.regist<Setting.ISettingMgr>(new PassSaveSettings());
            var (cell, posted) = Row("True");
            cell.ToCanselOrderCmd.Execute(null);
            var popup = Assert.IsType<ViewMessage.VMShowAsPopup2>(Assert.Single(posted));
            var cancel = Assert.IsType<SimpleCancelVM>(popup.vm);
            Assert.Equal("トヨタ自動車", cancel.Name);

            var (fixedCell, none) = Row("False");
            fixedCell.ToCanselOrderCmd.Execute(null);
            Assert.Empty(none);
        }
    }
}
