/*
 * A settings manager stub for the simple order and cancel tests. Only UserSetting, with password
 * saving off, and CurUserOpt, which is None, give values; every other getter and both update
 * methods throw NotSupportedException, so a test that reaches them fails at once. The two change
 * events accept handlers and drop them, so no change is ever raised.
 */
using System;
using System.Collections.Generic;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace ElnoRex.Tests.ElnoRexFS {
    // The simple order and cancel popups read the password-save mode from the user settings.
    sealed class PassSaveSettings : Setting.ISettingMgr {
        /// <summary>
        /// Built once per instance; PSOff is the fourth positional argument of UserSetting's
        /// constructor.
        /// </summary>
        public Setting.UserSetting UserSetting { get; } = new Setting.UserSetting(null, false, null, PassSaveMode.PSOff, false,
            AccountType.Tokutei, AccountType.Ippan, SeidoIppan.Ippan, null, ClosePosT.DateOld, null, ClosePosT.DateOld, ClosePosT.DateOld,
            null, null, MarginTerm.SeidoShinyou, false, false, false);
        public Setting.GlobalSetting GlobalSetting => throw new NotSupportedException();
        public IObservable<Setting.GlobalSetting> GlobalSettingOb => throw new NotSupportedException();
        public void UpdGlobalSetting(IEnumerable<string> keys, Setting.GlobalSetting g) => throw new NotSupportedException();
        public IObservable<FSharpOption<Setting.UserSetting>> UserSettingOptOb => throw new NotSupportedException();
        public void UpdUserSetting(IEnumerable<string> keys, Setting.UserSetting u) => throw new NotSupportedException();
        /// <summary>
        /// Empty accessors: subscribing does nothing and nothing fires.
        /// </summary>
        public event FSharpHandler<Tuple<IEnumerable<string>, Setting.UserSetting>> UserSettingChanged { add { } remove { } }
        public event FSharpHandler<Tuple<IEnumerable<string>, Setting.GlobalSetting>> GlobalSettingChanged { add { } remove { } }
        /// <summary>
        /// null is F# None: there is no current user.
        /// </summary>
        public FSharpOption<User> CurUserOpt => null;
        public IEvent<FSharpHandler<Unit>, Unit> CurUserChanged => throw new NotSupportedException();
    }
}
