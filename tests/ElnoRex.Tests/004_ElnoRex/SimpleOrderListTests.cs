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
    public class SimpleOrderListTests {
        // The cancel popup reads the password-save mode from the user settings.
        sealed class Settings : Setting.ISettingMgr {
            public Setting.UserSetting UserSetting { get; } = new Setting.UserSetting(null, false, null, PassSaveMode.PSOff, false,
                AccountType.Tokutei, AccountType.Ippan, SeidoIppan.Ippan, null, ClosePosT.DateOld, null, ClosePosT.DateOld, ClosePosT.DateOld,
                null, null, MarginTerm.SeidoShinyou, false, false, false);
            public Setting.GlobalSetting GlobalSetting => throw new NotSupportedException();
            public IObservable<Setting.GlobalSetting> GlobalSettingOb => throw new NotSupportedException();
            public void UpdGlobalSetting(IEnumerable<string> keys, Setting.GlobalSetting g) => throw new NotSupportedException();
            public IObservable<FSharpOption<Setting.UserSetting>> UserSettingOptOb => throw new NotSupportedException();
            public void UpdUserSetting(IEnumerable<string> keys, Setting.UserSetting u) => throw new NotSupportedException();
            public event FSharpHandler<Tuple<IEnumerable<string>, Setting.UserSetting>> UserSettingChanged { add { } remove { } }
            public event FSharpHandler<Tuple<IEnumerable<string>, Setting.GlobalSetting>> GlobalSettingChanged { add { } remove { } }
            public FSharpOption<User> CurUserOpt => null;
            public IEvent<FSharpHandler<Unit>, Unit> CurUserChanged => throw new NotSupportedException();
        }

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
            MELSALIN.Services.regist<Setting.ISettingMgr>(new Settings());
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
