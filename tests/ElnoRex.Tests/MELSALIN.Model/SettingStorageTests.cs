/*
 * Checks that settings persist from one start to the next. Each test points the static storage
 * hooks at a fresh temp folder and builds a SettingMgr over a StorageMgr, with a login stub that
 * always reports the open user. It changes the user and global settings, then builds a second
 * manager over the same folder and expects it to load equal values. The hooks are set in the
 * constructor, before any manager exists.
 */
using System;
using System.IO;
using AppCommon;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // The settings screens change a setting through SettingMgr; it is saved as JSON through the
    // app's storage (AppCommon's StorageUtil over files) and read back by the next start.
    [Collection("Forms")]   // it sets the storage folder (process-wide), as the app starts of that collection do
    public class SettingStorageTests : IDisposable {
        /// <summary>
        /// xUnit makes a new instance per test, so the GUID gives each test its own folder and no
        /// run reads another's saved files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "t007-setting-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Login stub that reports User.OpenUser both as a value and through an observable built
        /// from a subject holding it; every other member throws NotSupportedException, so any call
        /// into them fails the test.
        /// </summary>
        internal sealed class OpenUserLogin : CommonServices.ILoginMgr {
            public User CurrentUser => User.OpenUser;
            public IObservable<User> CurrentUserOb => new CommonUtil.Subject<User>(User.OpenUser).AsObservable();
            public FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Login(string _uId, string _pwd) => throw new NotSupportedException();
            public void Logout() => throw new NotSupportedException();
            public FSharpAsync<CommonServices.StartupLoginResult> StartupLogin() => throw new NotSupportedException();
            public void OverrideAccAttrByMaster(Services.AccMaster _acc) => throw new NotSupportedException();
        }

        public SettingStorageTests() => UseFolder(dir);

        /// <summary>The app's storage (AppCommon's StorageUtil over files) in the folder dir.</summary>
        internal static void UseFolder(string dir) {
            StorageUtil.GetPersonalFolderPath = () => dir;
            StorageUtil.DirectoryExists = Directory.Exists;
            StorageUtil.CreateDirectory = p => Directory.CreateDirectory(p);
            StorageUtil.FileExists = File.Exists;
            StorageUtil.ReadAllText = File.ReadAllText;
            StorageUtil.WriteAllText = File.WriteAllText;
            // Storage's function fields are pointed at StorageUtil's helpers, so the managers
            // built in Start read and write through the file primitives set above.
            Storage._createUserDirIfNotExistF = StorageUtil.CreateUserDirIfNotExist;
            Storage._toUserFilePathF = StorageUtil.ToUserFilePath;
            Storage._readAsStringOptF = StorageUtil.ReadAsStrOpt;
            Storage._writeAsStringF = StorageUtil.WriteAsString;
            Storage._userReadAsStringOptF = StorageUtil.UserReadAsString;
            Storage._userWriteAsStringF = StorageUtil.UserWriteAsString;
        }

        public void Dispose() {
            // The existence check covers a test that never wrote anything; the recursive delete
            // removes the whole per-test folder.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Builds a manager as a fresh start would; the storage manager and the settings manager
        /// share the one login stub.
        /// </summary>
        static Setting.ISettingMgr Start() {
            var login = new OpenUserLogin();
            return new Setting.SettingMgr(new Storage.StorageMgr(login), login);
        }

        [Fact]
        public void ChangedSettingsAreReadBackByTheNextStart() {
            var first = Start();
            var u = new Setting.UserSetting(FSharpOption<int>.Some(10), false, FSharpOption<string>.Some("pw"), PassSaveMode.PSEver, true,
                AccountType.Tokutei, AccountType.Ippan, SeidoIppan.Ippan, FSharpOption<DelivT>.Some(DelivT.Jidou), ClosePosT.ProfitHigh,
                FSharpOption<bool>.Some(true), ClosePosT.DateNew, ClosePosT.ProfitLow, FSharpOption<int>.Some(3), null,
                MarginTerm.IppanShinyou, true, false, true);
            var g = new Setting.GlobalSetting(FSharpOption<string>.Some("1234567"), null, true, "Board", "Dark", 2, true);
            // If u equalled what a first start loads, the final equality would hold even with
            // nothing written, so this keeps the test meaningful.
            Assert.NotEqual(u, first.UserSetting);
            // Only one changed key is named for each setting, yet the test expects the whole
            // record back on the next start.
            first.UpdUserSetting(new[] { "PollingInterval" }, u);
            first.UpdGlobalSetting(new[] { "AutoLogin" }, g);

            // The second manager shares no in-memory state with the first, so the equalities below
            // can only come from what was written to the folder.
            var next = Start();
            Assert.Equal(u, next.UserSetting);
            Assert.Equal(g, next.GlobalSetting);
        }
    }
}
